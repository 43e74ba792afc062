/*
 * Two response shapes pair a scheduled event with an IsUsed flag that starts false; the config
 * shape also names the form tied to that event.
 */
namespace DoctorServer.Models.Response
{
    public class ScheduleEventConfigResponse
    {
        public string FormId { get; set; }
        public string FormName { get; set; }
        public string ScheduledEventId { get; set; }
        public string ScheduledEventName { get; set; }
        public bool IsUsed { get; set; } = false;
    }

    public class ScheduledEventResponse
    {
        public string ScheduledEventId { get; set; }
        public string ScheduledEventName { get; set; }
        public bool IsUsed { get; set; } = false;
    }
}
