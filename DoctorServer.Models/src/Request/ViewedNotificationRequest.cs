/*
 * Refers to a notification by NotiId, which must be non-empty, and carries an IsOk flag.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable()]
    public class ViewedNotificationRequest
    {
        [Required(ErrorMessage = "Mã notifi không được để trống")]
        public string NotiId { get; set; }
        public bool IsOk { get; set; }
    }
}
