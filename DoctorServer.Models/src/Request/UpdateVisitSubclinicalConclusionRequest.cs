/*
 * Sets a visit's ClinicalConclusion, and both it and VisitId are Required, so each must be a
 * non-empty string.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable()]
    public class UpdateVisitSubclinicalConclusionRequest
    {
        [Required(ErrorMessage = "VisitId không được để trống!")]
        public string VisitId { get; set; }
        [Required(ErrorMessage = "Đánh giá cận lâm sàng không được để trống!")]
        public string ClinicalConclusion { get; set; }
    }
}
