using DoctorServer.Models.Utility;
using MongoDB.Bson;

namespace DoctorServer.Models
{
    /// <summary>
    /// Tiền sử gia đình: a disease of a relative of the patient. RelationShip is sent to clients as
    /// its int code.
    /// </summary>
    public class FamilyHistory : MongoObject
    {
        public ObjectId PatientId { get; set; }
        public RelationShip RelationShip { get; set; }
        public string Disease { get; set; }
    }
}
