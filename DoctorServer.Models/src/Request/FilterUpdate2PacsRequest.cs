/*
 * Holds only the visit's id, typed directly as an ObjectId rather than as a string.
 */
using MongoDB.Bson;

namespace DoctorServer.Models.Request
{
    public class FilterUpdate2PacsRequest
    {
        public ObjectId VisitId { get; set; }
    }
}
