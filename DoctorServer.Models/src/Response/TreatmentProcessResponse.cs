/*
 * Describes a treatment process template as sent to clients. It holds the privacy setting and
 * creator, the reminder samples and clinical info forms the process schedules, the groups it is
 * shared with, and whether it ends on its own. Reminders and forms are placed by integer day
 * values rather than by dates.
 */
using System;
using System.Collections.Generic;
using DoctorServer.Models.Utility;

namespace DoctorServer.Models.Response
{
    public class TreatmentProcessResponse
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public PrivacyUse PrivacyUse { get; set; }
        public string CreatorId { get; set; } // Id người tạo
        public string CreatorName { get; set; } // Tên người tạo
        public List<ReminderSampleResponse> ReminderSamples { get; set; }
        public List<ClinicalInfoFormResponse> ClinicalInfoForms { get; set; }
        /// <summary>
        /// IsAutoEnd is a plain flag, while the end day beside it is nullable and can be absent.
        /// </summary>
        public bool IsAutoEnd { get; set; } 
        public int? DayEnd { get; set; } // Kết thúc sau ngày  
        public List<GroupShareResponse> GroupShare { get; set; }
        public DateTime ModifiedDate { get; set; }
        public bool Disabled { get; set; } // Tắt quy trình
        public bool CanEdit { get; set; }
    }

    public class ReminderSampleResponse
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Detail { get; set; }
        /// <summary>
        /// ActiveDate here is an int day value, not a DateTime.
        /// </summary>
        public int ActiveDate { get; set; }
    }

    public class ClinicalInfoFormResponse
    {
        public string Id { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// The web and mobile forms are separate references, and each is a BaseItemResponse.
        /// </summary>
        public BaseItemResponse ClinicalFormWeb { get; set; }
        public BaseItemResponse ClinicalFormMobile { get; set; }
        public int? ActiveDate { get; set; }
        public int? FromDate { get; set; }
        public int? ToDate { get; set; }
        /// <summary>
        /// Frequency is a plain int that defaults to 0; the day range and the weekday beside it are
        /// nullable.
        /// </summary>
        public int Frequency { get; set; }
        /// <summary>
        /// Uses the System.DayOfWeek enum and may be null.
        /// </summary>
        public DayOfWeek? DayOfWeek { get; set; }
        public bool PushNotify { get; set; }
        public List<PushNotifyTime> PushNotifyTimes { get; set; }
    }

    public class GroupShareResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
