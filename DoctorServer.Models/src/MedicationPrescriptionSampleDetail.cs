using MongoDB.Bson;

namespace DoctorServer.Models
{
    /// <summary>
    /// When copying a template line into a prescription line, status, priority, doctor, AuthoredOn
    /// and order must be set by the caller.
    /// </summary>
    public class MedicationPrescriptionSampleDetail : MongoObject
    {
        public string Text { get; set; }
        public ObjectId MedicationId { get; set; }
        public string MedicationCode { get; set; }
        public string MedicationName { get; set; }
        public string ActiveIngredient { get; set; }
        public string UnitName { get; set; }
        public int Amount { get; set; }
        public string Content { get; set; }
        public bool IsFunctionalFoods { get; set; }
        /// <summary>
        /// Manufacturer and country of the medication, copied when the template is created.
        /// </summary>
        public MedicationObject MedInfo { get; set; }
    }
}
