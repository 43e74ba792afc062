/*
 * Holds one family-history entry for a patient: an integer relationship code and a disease.
 */
namespace DoctorServer.Models.Request
{
    public class FamilyHistoryRequest
    {
        public string id { get; set; }
        public string patientId { get; set; }
        public int RelationShip { get; set; }
        public string Disease { get; set; }
    }
}
