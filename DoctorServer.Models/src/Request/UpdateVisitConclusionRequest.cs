/*
 * Sets a visit's conclusion, and only VisitId is required, so Conclusion may be null or empty.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable()]
    public class UpdateVisitConclusionRequest
    {
        [Required(ErrorMessage = "VisitId không được để trống!")]
        public string VisitId { get; set; }
        public string Conclusion { get; set; }
    }
}
