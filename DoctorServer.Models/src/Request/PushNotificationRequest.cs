/*
 * Notification and reminder payloads. They cover a validated push to one user, a reminder id, a
 * reminder delay given as a number and a unit, and a reminder push with a doctor, titles and
 * detail text.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class PushNotificationRequest
    {
        [Required(ErrorMessage = "UserId is required")]
        public string UserId { get; set; }

        [Required(ErrorMessage = "Title is required")]
        public string Title { get; set; }

        [Required(ErrorMessage = "Message is required")]
        public string Message { get; set; }
        public string ReferenceInfo { get; set; }

        /// <summary>
        /// Type is a non-nullable enum, so Required never sees null, and an omitted value binds as
        /// the enum's zero value.
        /// </summary>
        [Required(ErrorMessage = "NotificationType is required")]
        public NotificationType Type { get; set; }
    }

    public class ReminderIdRequest
    {
        public string ReminderId { get; set; }
    }
    /// <summary>
    /// Inherits ReminderId and adds the delay amount and its unit; Time reads 0 when left out.
    /// </summary>
    public class PushReminderLaterRequest : ReminderIdRequest
    {
        public int Time { get; set; }
        public string Unit { get; set; }
    }

    public class PushReminderRequest
    {
        public string DoctorId { get; set; }
        public string ReminderId { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Detail { get; set; }
    }
}
