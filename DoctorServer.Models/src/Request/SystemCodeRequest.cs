/*
 * Validated body describing a system code entry.
 */
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class SystemCodeRequest
    {
        [Required(ErrorMessage = "Tên hệ thống không được để trống")]
        public string SysName { get; set; }
        /// <summary>
        /// The pattern needs at least one character and allows only ASCII letters, digits and
        /// @#%&amp;$',.- so "HIS-01" passes while "HIS 01" and "Hà" fail.
        /// </summary>
        [Required(ErrorMessage = "Mã hệ thống không được để trống")]
        [RegularExpression(@"^[a-zA-Z0-9@#%&$',.-]+$", ErrorMessage = "Mã hệ thống không được chứa dấu cách hoặc có dấu")]
        public string SysCode { get; set; }

        public string Description { get; set; }
    }
}
