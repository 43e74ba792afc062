using MongoDB.Bson;

namespace DoctorServer.Models
{
    /// <summary>
    /// Medication id with its manufacturer and country, embedded in a template line as MedInfo.
    /// </summary>
    public class MedicationObject
    {
        public ObjectId Id { get; set; }
        public string Country { get; set; }
        public Manufacturer Manufacturer { get; set; }
    }
}
