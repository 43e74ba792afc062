/*
 * Minimal patient reference holding a MongoDB ObjectId, a patient code and a full name.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson;

namespace DoctorServer.Models
{
    public class BasePatient
    {
        public ObjectId PatiendId { get; set; }
        public string PatientCode { get; set; }
        public string FullName { get; set; }
    }
}
