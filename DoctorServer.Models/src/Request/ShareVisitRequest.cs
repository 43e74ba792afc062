/*
 * Describes sharing a visit: the visit and group ids, an integer expiry and share level, and a
 * shareAllVisit flag.
 */
using System;

namespace DoctorServer.Models.Request
{
    [Serializable()]
    public class ShareVisitRequest
    {
        public string VisitId { get; set; }
        public int ExpireDate { get; set; }
        public int ShareLevel { get; set; }
        public string GroupId { get; set; }

        public bool shareAllVisit { get; set; }

    }
}
