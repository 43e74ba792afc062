/*
 * Record combining patient, visit, form and schedule-event names with the creation date, the
 * creator and a value.
 */
using System;

namespace DoctorServer.Models.Response
{
    public class VisitScheduleEventExcelResponse
    {
        public string FullName { get; set; }
        public string PatientId { get; set; }

        public string VisitId { get; set; }
        public string FormId { get; set; }

        public string FormName { get; set; }
        public string ScheduleEventName { get; set; }

        public DateTime DateCreated { get; set; }
        public string CreatorName { get; set; }


        /// <summary>
        /// Typed as object, so it can hold a value of any type; serializers write whatever runtime
        /// type it holds.
        /// </summary>
        public object ObservationValue { get; set; }
    }
}
