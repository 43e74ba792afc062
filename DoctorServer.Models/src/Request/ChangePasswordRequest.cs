/*
 * Password-change request with the current, new and repeated password plus uId. Nothing in this
 * model compares newPassword with repeatPassword.
 */
namespace DoctorServer.Models.Request
{
    public class ChangePasswordRequest
    {
        public string currentPassword { get; set; }

        public string newPassword { get; set; }

        public string repeatPassword { get; set; }

        public string uId { get; set; }
    }
}
