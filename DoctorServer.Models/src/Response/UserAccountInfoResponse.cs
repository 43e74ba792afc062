/*
 * Describes a user account with its login name, email, name parts, a separate full name and the
 * account's status.
 */
using DoctorServer.Models.Utility;

namespace DoctorServer.Models.Response
{
    public class UserAccountInfoResponse
    {
        public string Id { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public AccountStatus AccountStatus { get; set; }
    }
}
