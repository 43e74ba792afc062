/*
 * Stored chat image tied to a visit and a doctor by ObjectIds, with a URL; IsDeleted starts false
 * on each new instance.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
    public class ChatImage : MongoObject
    {
        public string Url { get; set; }
        public ObjectId VisitId { get; set; }
        public ObjectId DoctorId { get; set; }
        public bool IsDeleted { get; set; } = false;
    }
}
