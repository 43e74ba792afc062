/*
 * Pairs a list of CDS rule ids with one visit id. Neither field is validated, so the list may
 * arrive null or empty.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class CDSRule2ReminderRequest
    {
        public List<string> CDSRuleIds { get; set; }
        public string VisitId { get; set; }

    }
}
