/*
 * Selects visits for one doctor and group between From and To, which are given as strings.
 */
namespace DoctorServer.Models.Request
{
    public class GetListVisitCalendarRequest
    {
        public string DoctorId { get; set; }
        public string GroupId { get; set; }
        public string From { get; set; }
        public string To { get; set; }
    }
}
