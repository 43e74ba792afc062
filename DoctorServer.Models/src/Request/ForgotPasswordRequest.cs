/*
 * Carries a code, the account email, and a password together with its repeat in repassword.
 */
namespace DoctorServer.Models.Request
{
    public class ForgotPasswordRequest
    {
        public string code { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public string repassword { get; set; }
    }
}
