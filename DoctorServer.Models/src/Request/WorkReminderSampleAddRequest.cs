/*
 * Input for adding a work reminder sample, with a group, title, detail and lead time in minutes.
 */
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class WorkReminderSampleAddRequest
    {
        public string GroupId { get; set; }
        /// <summary>
        /// Rejects a null, empty or whitespace-only Title with a Vietnamese message saying the task
        /// name must not be empty.
        /// </summary>
        [Required(AllowEmptyStrings = false, ErrorMessage = "Tên công việc không được để trống")]
        public string Title { get; set; }

        public string Detail { get; set; }
        public int MinutesBeforeReminder { get; set; }
    }
}
