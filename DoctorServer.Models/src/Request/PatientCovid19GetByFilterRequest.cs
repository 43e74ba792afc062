/*
 * Patient list filter by name, status, group and verification, with page and page size. All the
 * int fields default to 0 when omitted.
 */
namespace DoctorServer.Models.Request
{
    public class PatientCovid19GetByFilterRequest
    {
        public string FullName {get; set;}
        public int Status { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public string GroupId { get; set; }
        public int Verified { get; set; }
    }
}
