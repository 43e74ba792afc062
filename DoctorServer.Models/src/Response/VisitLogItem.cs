/*
 * Records one change: when it happened, who made it and its content.
 */
using System;

namespace DoctorServer.Models.Response
{
    public class VisitLogItem
    {
        public DateTime? DateModified { get; set; }
        public string ModifiedBy { get; set; }
        public string Content { get; set; }
    }
}
