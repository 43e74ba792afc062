/*
 * Sets a visit's status, with an optional prescription id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using DoctorServer.Models.Utility;

namespace DoctorServer.Models.Request
{
    [Serializable()]
    public class UpdateVisitStatusRequest
    {
        [Required(ErrorMessage = "VisitId không được để trống!")]
        public string VisitId { get; set; }
        /// <summary>
        /// A non-nullable enum, so an omitted value binds to the enum's default.
        /// </summary>
        [Required(ErrorMessage = "Trạng thái ca khám không được để trống!")]
        public VisitStatus VisitStatus { get; set; }
        public string PrescriptionId { get; set; }
    }
}
