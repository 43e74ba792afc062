/*
 * One family history entry: the patient id, the relationship as an int and the disease as text.
 */
namespace DoctorServer.Models.Response
{
    public class FamilyHistoryResponse
    {
        public string id { get; set; }

        public string patientId { get; set; }

        public int RelationShip { get; set; }

        public string Disease { get; set; }
    }
}
