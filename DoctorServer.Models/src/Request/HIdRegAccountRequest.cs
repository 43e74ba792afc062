/*
 * Account registration data keyed by MSAId, with user name, email and phone number as plain
 * strings.
 */
namespace DoctorServer.Models.Request
{
    public class HIdRegAccountRequest
    {
        public string MSAId { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string PhoneNo { get; set; }

    }
}
