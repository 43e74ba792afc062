/*
 * Searches visits by keyword, patient name, address, phone, code, birth year, doctor name and a
 * string From–To range within a group, paged by Page and PageSize. PatientYOB is nullable, so the
 * year filter can be left out.
 */
namespace DoctorServer.Models.Request
{
    public class GetListVisitRequest
    {
        public string Keyword { get; set; }
        public string PatientName { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string PatientCode { get; set; }
        public int? PatientYOB { get; set; }
        public string DoctorName { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public bool InGroup { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public string NewId { get; set; }
        public string GroupId { get; set; }
    }
}
