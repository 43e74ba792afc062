/*
 * Describes one user in a search result: profile fields plus boolean flags for role, invitation
 * and edit state, each false unless set.
 */
namespace DoctorServer.Models.Response
{
    public class SearchUserReturn
    {
        public string id { get; set; }
        public string name { get; set; }
        public string avatar { get; set; }
        public string email { get; set; }
        public string userName { get; set; }
        public bool code { get; set; }

        public bool isAdmin { get; set; }
        public bool isOwner { get; set; }
        public bool isMember { get; set; }
        public bool isInvited { get; set; }
        public bool editable { get; set; }
    }
}
