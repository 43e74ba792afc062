/*
 * Updates a visit's reason, clinical info and disease ids together, where only VisitId is required
 * and DiseaseIds is a single string.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable()]
    public class UpdateVisitInfoRequest
    {
        [Required(ErrorMessage = "VisitId không được để trống!")]
        public string VisitId { get; set; }
        public string Reason { get; set; }
        public string ClinicalInfo { get; set; }
        public string DiseaseIds { get; set; }
    }
}
