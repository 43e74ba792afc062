namespace DoctorServer.Models.Request
{
    public class GetListVisitScheduleEventRequest
    {
        public string GroupId { get; set; }
        public string DAGId { get; set; }
        public string PatientName { get; set; }
        public string PatientCode { get; set; }
        /// <summary>
        /// Page and PageSize paging; all string filters may be null.
        /// </summary>
        public int Page { get; set; }
        public int PageSize { get; set; }
    }
}
