/*
 * Family member data linked to a user, with the member's full name and relationship.
 */
namespace DoctorServer.Models.Request
{
    public class PatientFamilyMemberRequest
    {
        public string UserId { get; set; }
        /// <summary>
        /// id of PatientFamilyMember
        /// </summary>
        public string Id { get; set; }
        public string FullName { get; set; }
        public string RelationShip { get; set; }
    }
}
