/*
 * Carries a new password, its repeat, and the UID of the account to reset.
 */
namespace DoctorServer.Models.Request
{
    public class ResetPasswordRequest
    {
        public string NewPassword { get; set; }
        public string RepeatPassword { get; set; }
        public string UID { get; set; }
    }
}
