/*
 * Sets a visit's reason, and unlike in UpdateVisitInfoRequest, Reason is Required here, so a null
 * or empty reason fails.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable()]
    public class UpdateVisitReasonRequest
    {
        [Required(ErrorMessage = "VisitId không được để trống!")]
        public string VisitId { get; set; }
        [Required(ErrorMessage = "Lý do khám không được để trống!")]
        public string Reason { get; set; }
    }
}
