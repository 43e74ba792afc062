/*
 * Payload for a CDS rule. It holds a name, a description, a bool Status, a PrivacyUse setting, the
 * group ids it lists, its criteria, and reminder samples in Actions.
 */
using System.Collections.Generic;
using DoctorServer.Models.Utility;

namespace DoctorServer.Models.Request
{
    public class CDSRuleRequest
    {
        public string Id { get; set; }
        public string Name { get; set; }

        public string Description { get; set; }
        public List<string> GroupIds { get; set; }
        public bool Status { get; set; }
        public PrivacyUse PrivacyUse { get; set; }
        public List<CriteriaAddRequest> Criterias { get; set; }

        public List<CDSRuleReminderSampleRequest> Actions { get; set; }
    }

    public class CDSRuleReminderSampleRequest
    {
        public string Title { get; set; }
        public string Detail { get; set; }
        /// <summary>
        /// A plain int with no range attribute, so 0 or a negative value passes through this model.
        /// </summary>
        public int MinutesBeforeReminder { get; set; }
    }
}
