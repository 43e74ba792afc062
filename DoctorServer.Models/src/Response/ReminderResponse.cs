/*
 * ReminderResponse holds one reminder with patient and doctor details, ActiveDate,
 * MinutesBeforeReminder, a status and change logs. ReminderReturn adds Stt, SttResult and VisitId,
 * and ReminderListResponse pairs a list of those with an int ItemCount. ActiveDate and
 * MinutesBeforeReminder are stored apart, so 09:00 and 15 imply an advance point of 08:45 that
 * nothing here computes.
 */
using DoctorServer.Models.Utility;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class ReminderResponse
    {
        public string Id { get; set; }
        public string GroupId { get; set; }
        public string PatientId { get; set; }
        public string DoctorId { get; set; }
        public string PatientName { get; set; }
        public string DoctorName { get; set; }
        public string PatientCode { get; set; }
        public string PatientAddress { get; set; }
        public string PatientPhoneNo { get; set; }
        public string Title { get; set; }
        public string Detail { get; set; }
        public bool IsForMe { get; set; }

        /// <summary>
        ///  Thời gian nhắc hẹn
        /// </summary>
        public DateTime ActiveDate { get; set; }

        /// <summary>
        /// Số phút nhắc nhở trước giờ lịch nhắc hẹn
        /// </summary>
        public int MinutesBeforeReminder { get; set; }
        public ReminderStatus Status { get; set; }
        public List<ReminderLogResponse> Logs { get; set; }
    }

    [Serializable]
    public class ReminderReturn : ReminderResponse
    {
        public int Stt { get; set; }
        public int SttResult { get; set; }
        public string VisitId { get; set; }
    }

    [Serializable]
    public class ReminderListResponse
    {
        public List<ReminderReturn> Source { get; set; }
        /// <summary>
        /// An int, unlike the long totals on the other list responses.
        /// </summary>
        public int ItemCount { get; set; }
    }

    /// <summary>
    /// Each log entry holds a nullable modification time, who made the change and the content.
    /// </summary>
    public class ReminderLogResponse
    {
        public DateTime? DateModified { get; set; }
        public string ModifiedBy { get; set; }
        public string Content { get; set; }
    }
}
