/*
 * Defines reminder payloads: ReminderAddRequest holds the fields for a new reminder, and
 * ReminderRequest adds Id to edit an existing one. Only Title is validated. AllowEmptyStrings =
 * false makes an empty or whitespace title fail.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class ReminderRequest : ReminderAddRequest
    {
        
        public string Id { get; set; }
    }

    public class ReminderAddRequest
    {
        public string GroupId { get; set; }
        public string PatientId { get; set; }
        public string DoctorId { get; set; }
        public string PatientName { get; set; }
        public string DoctorName { get; set; }
        public string PatientCode { get; set; }
        public string PatientAddress { get; set; }
        public string PatientPhoneNo { get; set; }
        [Required(AllowEmptyStrings = false, ErrorMessage ="Tên công việc không được để trống")]
        public string Title { get; set; }
        public string Detail { get; set; }
        /// <summary>
        /// ActiveDate is non-nullable, so an omitted date binds to DateTime.MinValue.
        /// </summary>
        public DateTime ActiveDate { get; set; }
        /// <summary>
        /// Plain int, so an omitted lead time binds to 0.
        /// </summary>
        public int MinutesBeforeReminder { get; set; }
        public ReminderStatus Status { get; set; }
        public bool IsForMe { get; set; }
    }
}
