/*
 * Defines a treatment process payload with its metadata, a list of ReminderSampleRequest entries,
 * a list of ClinicalInfoFormRequest entries, auto-end settings and a list of group ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class TreatmentProcessRequest
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public PrivacyUse PrivacyUse { get; set; }
        public string CreatorId { get; set; }
        public string CreatorName { get; set; }
        public List<ReminderSampleRequest> ReminderSamples { get; set; }
        public List<ClinicalInfoFormRequest> ClinicalInfoForms { get; set; }
        public bool IsAutoEnd { get; set; }
        /// <summary>
        /// DayEnd is nullable and sits beside IsAutoEnd, and nothing here ties one to the other.
        /// </summary>
        public int? DayEnd { get; set; }
        public List<string> GroupIds { get; set; }
    }

    public class ReminderSampleRequest
    {
        public string Title { get; set; }
        public string Detail { get; set; }
        /// <summary>
        /// ActiveDate here is an int, unlike the DateTime ActiveDate in
        /// TreatmentProcessPatientRequest.
        /// </summary>
        public int ActiveDate { get; set; }
    }

    public class ClinicalInfoFormRequest
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string ClinicalFormWeb { get; set; }
        public string ClinicalFormMobile { get; set; }
        /// <summary>
        /// ActiveDate, FromDate and ToDate are int?, so each can be absent, while Frequency is a
        /// plain int.
        /// </summary>
        public int? ActiveDate { get; set; }
        public int? FromDate { get; set; }
        public int? ToDate { get; set; }
        public int Frequency { get; set; }
        /// <summary>
        /// A nullable System.DayOfWeek that stays null when no weekday is given.
        /// </summary>
        public DayOfWeek? DayOfWeek { get; set; }
        public bool PushNotify { get; set; }
        public List<PushNotifyTime> PushNotifyTimes { get; set; }
    }
}
