/*
 * Account-creation request checked with DataAnnotations. Username, password, full name, email and
 * group id are required, while DoctorRankId is optional.
 */
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class AddUserRequest
    {
        /// <summary>
        /// [Required] rejects null or blank. The regex ^\S*$ accepts only strings without
        /// whitespace, so "bsan" passes and "bs an" fails. The regex lets null or empty through,
        /// which leaves Required to catch those.
        /// </summary>
        [Required(ErrorMessage = "Tên đăng nhập không được để trống")]
        [RegularExpression(@"^\S*$",ErrorMessage = "Tên đăng nhập không được chứa dấu cách")]
        public string Username { get; set; }

        [RegularExpression(@"^\S*$", ErrorMessage = "Mật khẩu không được chứa dấu cách")]
        [Required(ErrorMessage = "Mật khẩu không được để trống")]
        public string Password { get; set; }

        [Required(ErrorMessage = "Họ và tên không được để trống")]
        public string Fullname { get; set; }
        public string DoctorRankId { get; set; }

        [Required(ErrorMessage = "Email không được để trống")]
        public string Email { get; set; }

        [Required(ErrorMessage = "GroupId không được để trống")]
        public string GroupId { get; set; }
    }
}
