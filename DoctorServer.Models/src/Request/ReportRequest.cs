/*
 * Report requests scoped to a group. The continuous form adds a StartDate and EndDate range, and
 * each field carries a Required attribute.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class ReportRequest
    {
        [Required(ErrorMessage = "GroupId is require")]
        public string GroupId { get; set; }
    }

    public class ReportContinousRequest
    {
        [Required(ErrorMessage = "GroupId is require")]
        public string GroupId { get; set; }

        [Required(ErrorMessage = "StartDate is require")]
        public DateTime StartDate { get; set; }

        [Required(ErrorMessage = "EndDate is require")]
        public DateTime EndDate { get; set; }
    }
}
