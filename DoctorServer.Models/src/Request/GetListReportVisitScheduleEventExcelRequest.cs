/*
 * Filters schedule events by patient name, phone, code and optional gender within a group, DAGId
 * and schedule event, paged by Page and PageSize.
 */
namespace DoctorServer.Models.Request
{
    public class GetListReportVisitScheduleEventExcelRequest
    {
        public string PatientName { get; set; }
        public string Phone { get; set; }
        public string PatientCode { get; set; }
        public int? Gender { get; set; }

        public int PageSize { get; set; }
        public int Page { get; set; }

        public string DAGId { get; set; }
        public string ScheduleEvId { get; set; }
        public string GroupId { get; set; }
    }
}
