/*
 * Registration payload for a new user account. userName, email, phoneNo, password and
 * repeatPassword are required, so validation rejects null, empty or whitespace values. DOB is a
 * string, so its format is whatever the caller sends.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class RegistUserRequest
    {
        [Required(ErrorMessage = "userName không được để trống!")]
        public string userName { get; set; }

        [Required(ErrorMessage = "email không được để trống!")]
        public string email { get; set; }

        [Required(ErrorMessage = "phoneNo không được để trống!")]
        public string phoneNo { get; set; }
        public string fullName { get; set; }
        public string DOB { get; set; }

        [Required(ErrorMessage = "password không được để trống!")]
        public string password { get; set; }

        /// <summary>
        /// Only presence is checked here; nothing in this class compares repeatPassword with
        /// password.
        /// </summary>
        [Required(ErrorMessage = "password nhập lại không được để trống!")]
        public string repeatPassword { get; set; }
        public string address { get; set; }
        /// <summary>
        /// Rank id and name are optional and travel as separate strings.
        /// </summary>
        public string doctorRankId { get; set; }
        public string doctorRankName { get; set; }
    }
}
