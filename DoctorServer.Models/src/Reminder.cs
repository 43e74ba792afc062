/*
 * Reminder for a patient and a doctor within a group. It holds copied patient and doctor display
 * fields, a status, timing fields and an embedded list of ReminderLog entries.
 */
using MongoDB.Bson;
using System;
using System.Collections.Generic;
using DoctorServer.Models.Utility;

namespace DoctorServer.Models
{
    public class Reminder : MongoObject
    {
        public ObjectId GroupId { get; set; }
        public ObjectId PatientId { get; set; }
        public ObjectId DoctorId { get; set; }
        public string PatientName { get; set; }
        public string DoctorName { get; set; }
        public string PatientCode { get; set; }
        public string PatientAddress { get; set; }
        public string PatientPhoneNo { get; set; }
        public string Title { get; set; }
        public string Detail { get; set; }
        /// <summary>
        /// Has no Local kind option, so the driver reads ActiveDate back as UTC.
        /// </summary>
        public DateTime ActiveDate { get; set; }
        /// <summary>
        /// NEW,
        /// ACTIVE,
        /// COMPLETE,
        /// CANCEL
        /// </summary>
        public ReminderStatus Status { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsReminded { get; set; }
        /// <summary>
        /// MinutesBeforeReminder and TimeRemindBefore are stored separately; nothing in this class
        /// computes one from the other.
        /// </summary>
        public int MinutesBeforeReminder { get; set; }
        public DateTime? TimeRemindBefore { get; set; }

        public List<ReminderLog> Logs { get; set; }
        public ObjectId LastModifiedBy { get; set; }

    }
    /// <summary>
    /// Log entry embedded in Reminder.Logs; like the reminder, it derives from MongoObject.
    /// </summary>
    public class ReminderLog : MongoObject
    {
        public ObjectId ReferId { get; set; }
        public string ModifiedBy { get; set; }
        public string Content { get; set; }
    }
}
