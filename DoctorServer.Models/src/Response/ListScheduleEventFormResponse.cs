/*
 * Carries a schedule event form as a column count, a row count and a list of
 * ScheduleEventConfigResponse entries, which is null until assigned.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class ListScheduleEventFormResponse
    {
        public int NumberCols { get; set; }
        public int NumberRows { get; set; }
        public List<ScheduleEventConfigResponse> ScheduleEventConfigs { get; set; }
    }
}
