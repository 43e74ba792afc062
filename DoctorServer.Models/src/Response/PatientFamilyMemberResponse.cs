/*
 * Describes one family member linked to a patient account. It holds ids, FullName and
 * FullNameUnsign, the relationship text, and int PatientStatus and SOSRange values.
 */
namespace DoctorServer.Models.Response
{
    public class PatientFamilyMemberResponse
    {
        public string Id { get; set; }
        public string UserId { get; set; }
        public string FullName { get; set; }
        public string FullNameUnsign { get; set; }
        public string RelationShip { get; set; }
        public int PatientStatus { get; set; }
        public string PatientId { get; set; }
        public int SOSRange { get; set; }
        public string VisitId { get; set; }
        
    }
}
