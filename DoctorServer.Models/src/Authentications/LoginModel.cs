/*
 * Request bodies for signing in: a user name and password, a token pair, and a single sign-on
 * return address, each checked through data-annotation attributes whose error messages are in
 * Vietnamese.
 */
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Authentications
{
    public class LoginModel
    {
        [Required(ErrorMessage = "Tên đăng nhập không được để trống"), MaxLength(50, ErrorMessage = "Tối đa 50 ký tự")]
        public string UserName { get; set; }
        [Required(ErrorMessage = "Mật khẩu không được để trống"), MaxLength(50, ErrorMessage = "Tối đa 50 ký tự")]
        public string Password { get; set; }
    }

    public class LoginTokenModel
    {
        [Required(ErrorMessage = "Token không được để trống")]
        public string Info1 { get; set; }
        /// <summary>
        /// Info2 has no validation attribute, so it may be null or empty while Info1 is required.
        /// </summary>
        public string Info2 { get; set; }
    }

    public class SSOLoginModel
    {
        [Required(ErrorMessage = "ReturnUrl không được để trống")]
        public string ReturnUrl { get; set; }
    }
}
