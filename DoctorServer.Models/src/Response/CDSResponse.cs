/*
 * Carries a CDS rule to the client as plain data: CDSRuleResponse holds the rule's own fields plus
 * its criteria as CriteriaResponse items and its actions as CDSRuleReminderSampleResponse items.
 * Criteria and actions appear twice, once as structured lists and once as the CriteriaTexts and
 * ActionTexts strings, which are separate properties that nothing here keeps in step.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class CDSRuleResponse
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Creator { get; set; }

        public string Description { get; set; }

        public List<CriteriaResponse> Criterias { get; set; }

        public List<CDSRuleReminderSampleResponse> Actions { get; set; }

        public string CriteriaTexts { get; set; }

        public string ActionTexts { get; set; }

        public bool Status { get; set; }

        public PrivacyUse PrivacyUse { get; set; }

        public string CreatorId { get; set; }

        public bool CanEdit { get; set; }

        public List<GroupShareResponse> GroupShare { get; set; }
    }

    public class CriteriaResponse
    {
        public string Id { get; set; }

        /// <summary>
        /// Operator, DataType and LogicalOperator are raw ints, while OperatorString and the Title
        /// and Text fields carry readable forms that are set separately.
        /// </summary>
        public int Operator { get; set; }

        public int DataType { get; set; }

        public int LogicalOperator { get; set; }

        public string OperatorString { get; set; }

        public string Parameter { get; set; }

        public string ParameterTitle { get; set; }

        public string ParameterValue { get; set; }

        public string ParameterValueText { get; set; }
    }

    public class CDSRuleReminderSampleResponse
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Detail { get; set; }

        public int MinutesBeforeReminder { get; set; }
    }
}
