/*
 * One medication line of a prescription, and Prescription.MedicationRequests embeds a list of
 * these. Each line pairs the MedicationId reference with its own stored name, code, ingredient and
 * unit strings, and takes Status and Priority from the Utility enums.
 */
using MongoDB.Bson;
using System;
namespace DoctorServer.Models
{
    public class MedicationPrescriptionDetailRequest : MongoObject
    {
        public string Text { get; set; }
        public DoctorServer.Models.Utility.MedicationRequestStatus Status { get; set; }
        public DoctorServer.Models.Utility.MedicationRequestPriority Priority { get; set; }
        public bool DoNotPerform { get; set; }
        public ObjectId MedicationId { get; set; }
        public string MedicationName { get; set; }
        public string MedicationCode { get; set; }
        public string BaseCode { get; set; }
        public string ActiveIngredient { get; set; }
        public string Content { get; set; }
        public string UnitName { get; set; }
        /// <summary>
        /// Amount and ExistingAmount are plain ints, so an unset value reads as 0.
        /// </summary>
        public int Amount { get; set; }
        public int ExistingAmount { get; set; }
        public ObjectId DoctorId { get; set; }
        public DateTime AuthoredOn { get; set; }
        public int Order { get; set; }
        public bool IsFunctionalFoods { get; set; }
    }
}
