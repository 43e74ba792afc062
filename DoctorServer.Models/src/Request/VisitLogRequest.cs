/*
 * Describes one visit log entry: the visit and user it concerns, a timestamp, content, reference
 * info and an integer type.
 */
using System;

namespace DoctorServer.Models.Request
{
    public class VisitLogRequest
    {
        public string VisitId { get; set; }
        public string VisitCode { get; set; }
        public string UserId { get; set; }
        public string Username { get; set; }
        public string UserDisplay { get; set; }
        public DateTime DateTime { get; set; }
        public string Content { get; set; }
        public string ReferInfo { get; set; }
        public int Type { get; set; }
    }
}
