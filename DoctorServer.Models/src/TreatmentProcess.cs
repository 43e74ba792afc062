using MongoDB.Bson;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models
{
    /// <summary>
    /// Treatment plan template: reminder samples and questionnaires that are assigned to groups.
    /// </summary>
    public class TreatmentProcess:MongoObject
    {
        public string Title { get; set; }
        public string Description { get; set; }

        public PrivacyUse PrivacyUse { get; set; }
        public ObjectId CreatorId { get; set; }
        public string CreatorName { get; set; }
        /// <summary>
        /// Những mẫu nhắc nhở cho nhóm
        /// Ví dụ như: cho nhóm có bệnh ĐTĐ
        /// Sẽ nhắc nhở: Nhắc nhở theo dõi đường huyết, Nhắc nhở theo dõi HATT 
        /// </summary>
        public List<ReminderSample> ReminderSamples { get; set; }
        /// <summary>
        /// Những mẫu câu hỏi sẽ được giao trong quá trình điều trị
        /// </summary>
        public List<ClinicalInfoForm> ClinicalInfoForms { get; set; }

        /// <summary>
        /// DayEnd is only an int?, so IsAutoEnd can be true with no day set; read both together.
        /// </summary>
        public bool IsAutoEnd { get; set; }
        public int? DayEnd { get; set; }
        /// <summary>
        /// Groups this plan applies to.
        /// </summary>
        public List<ObjectId> GroupIds { get; set; }
        public bool Disabled { get; set; }
    }
    /// <summary>
    /// Embedded in TreatmentProcess.
    /// </summary>
    public class ReminderSample
    {
        public ObjectId Id { get; set; }
        public string Title { get; set; }
        public string Detail { get; set; }
        /// <summary>
        /// Not nullable, so an unset value reads as 0.
        /// </summary>
        public int ActiveDate { get; set; }
    }
    /// <summary>
    /// Embedded in TreatmentProcess; day numbers count from the start of the treatment.
    /// </summary>
    public class ClinicalInfoForm
    {
        public ObjectId Id { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Separate web and mobile forms; either may be null.
        /// </summary>
        public ObjectId? ClinicalFormWeb { get; set; }
        public ObjectId? ClinicalFormMobile { get; set; }
        /// <summary>
        /// Nullable, unlike ReminderSample.ActiveDate, so null differs from day 0.
        /// </summary>
        public int? ActiveDate { get; set; }
        //Bắt đầu vào ngày thứ mấy
        public int? FromDate { get; set; }
        //Kết thúc vào ngày thứ mấy
        public int? ToDate
        {
            get;
            set;
        }
        public Frequency Frequency { get; set; }
        /// <summary>
        /// System.DayOfWeek.Sunday is 0, so null is needed to mean "no weekday set".
        /// </summary>
        public DayOfWeek? DayOfWeek { get; set; } = null;
        /// <summary>
        /// Có push notify hay không
        /// </summary>
        public bool PushNotify { get; set; } = false;

        /// <summary>
        /// Push vào thời điểm phút lẻ trong ngày nào?
        /// </summary>
        public List<PushNotifyTime> PushNotifyTimes { get; set; }
    }
}
