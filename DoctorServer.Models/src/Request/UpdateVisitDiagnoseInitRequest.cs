/*
 * Sets a visit's DiagnoseInit, and only VisitId is required, so DiagnoseInit may be null or empty.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable()]
    public class UpdateVisitDiagnoseInitRequest
    {
        [Required(ErrorMessage = "VisitId không được để trống!")]
        public string VisitId { get; set; }
        public string DiagnoseInit { get; set; }
    }
}
