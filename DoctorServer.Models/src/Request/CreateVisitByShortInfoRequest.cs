/*
 * Holds the minimal data for a visit: visit, person, group and creator ids, a reason and an
 * optional date. CreateVisitRequest extends it.
 */
using System;

namespace DoctorServer.Models.Request
{
    public class CreateVisitByShortInfoRequest
    {
        public string VisitId { get; set; }
        public string PersonId { get; set; }
        public string GroupId { get; set; }
        public DateTime? VisitDate { get; set; }
        public string Reason { get; set; }
        public string CreatorId { get; set; }
    }
}
