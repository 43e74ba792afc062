/*
 * Groups a patient's schedule-event items under the patient's name and id. Each
 * VisitScheduleEventItem ties a schedule event to a visit, a form and a record.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class PatientScheduleEventResponse
    {
        public string FullName { get; set; }
        public string PatientId { get; set; }

        public List<VisitScheduleEventItem> VisitScheduleEventItems { get; set; }
    }

    public class VisitScheduleEventItem
    {
        public string ScheduleEventId { get; set; }
        public string VisitId { get; set; }
        public string FormId { get; set; }
        public string RecordId { get; set; }

        /// <summary>
        /// A bare int that reads as 0 when not set.
        /// </summary>
        public int RecordDataStatus { get; set; }


    }
}
