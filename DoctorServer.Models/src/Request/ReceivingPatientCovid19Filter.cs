/*
 * Paging, status and group filter for receiving-patient lists. Every field is a value type, so
 * unset ones are 0 or ObjectId.Empty, never null.
 */
using DoctorServer.Models.Utility;
using MongoDB.Bson;
namespace DoctorServer.Models.Request
{
    public class ReceivingPatientCovid19Filter
    {
        public string FullName { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
        public int Status { get; set; }
        public ObjectId GroupId { get; set; }
        public int Verified { get; set; }
    }
}
