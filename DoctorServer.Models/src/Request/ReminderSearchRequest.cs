/*
 * Builds reminder query requests by inheritance. ReminderRequestBase supplies PageSize and Page,
 * GroupReminderRequest adds GroupId, SearchReminderRequest adds text and status filters, and
 * PatientReminderRequest scopes paging to one patient.
 */
namespace DoctorServer.Models.Request
{
    public class ReminderRequestBase
    {
        public int PageSize { get; set; }
        public int Page { get; set; }
    }

    public class SearchReminderRequest : GroupReminderRequest
    {
        /// <summary>
        /// Initialized, so Title is not null when the client omits it.
        /// </summary>
        public string Title { get; set; } = "";
        public string PatientName { get; set; }
        public string DoctorName { get; set; }
        public string PatientCode { get; set; }
        public string PatientPhoneNo { get; set; }
        /// <summary>
        /// Nullable, so an omitted status stays null rather than becoming 0.
        /// </summary>
        public int? Status { get; set; }
        /// <summary>
        /// From and To are strings, so parsing them into dates is left outside this class.
        /// </summary>
        public string From { get; set; }
        public string To { get; set; }
    }

    public class GroupReminderRequest : ReminderRequestBase
    {
        public string GroupId { get; set; }
    }

    public class PatientReminderRequest : ReminderRequestBase
    {
        public string PatientId { get; set; }
    }
}
