/*
 * Edit input for an existing reminder sample, identified by Id, with the same fields and the same
 * Title rule as the add request.
 */
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class WorkReminderSampleRequest
    {
        public string Id { get; set; }
        public string GroupId { get; set; }

        [Required(AllowEmptyStrings = false, ErrorMessage = "Tên công việc không được để trống")]
        public string Title { get; set; }

        public string Detail { get; set; }
        public int MinutesBeforeReminder { get; set; }
    }
}
