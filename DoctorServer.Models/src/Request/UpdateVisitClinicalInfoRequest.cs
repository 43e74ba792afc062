/*
 * Sets a visit's clinical information, and both strings are Required, so a null or empty value
 * fails validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable()]
    public class UpdateVisitClinicalInfoRequest
    {
        [Required(ErrorMessage = "VisitId không được để trống!")]
        public string VisitId { get; set; }
        [Required(ErrorMessage = "Triệu chứng lâm sàng không được để trống!")]
        public string ClinicalInfo { get; set; }
    }
}
