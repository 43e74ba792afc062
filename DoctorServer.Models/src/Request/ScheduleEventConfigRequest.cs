/*
 * Configures scheduled events as a list of pairs, each linking one form id to one scheduled event
 * id.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class ScheduleEventConfigRequest
    {
        public List<FormScheduleRequest> FormScheduleRequests { get; set; }
    }

    public class FormScheduleRequest
    {
        public string FormId { get; set; }
        public string ScheduledEventId { get; set; }
    }
}
