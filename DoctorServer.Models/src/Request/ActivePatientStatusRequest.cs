/*
 * Request body that names a patient and gives a code. DataAnnotations validation returns the
 * Vietnamese message for either field when it is null or blank.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class ActivePatientStatusRequest
    {
        [Required(ErrorMessage = "Mã người bệnh không được để trống")]
        public string PatientId { get; set; }
        [Required(ErrorMessage = "Mã active không được để trống")]
        public string Code { get; set; }
        /// <summary>
        /// uId has no attribute, so validation passes when it is missing.
        /// </summary>
        public string uId { get; set; }
    }
}
