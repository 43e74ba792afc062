/*
 * Holds the basic visit search fields plus text filters on the doctor's conclusion, master note,
 * conversation messages, clinical info and tags. It repeats the fields of GetListVisitRequest
 * instead of inheriting them, so a change to one class does not carry over to the other. It also
 * lacks PatientYOB.
 */
namespace DoctorServer.Models.Request
{
    public class GetListVisitAdvanceRequest
    {
        public string Keyword { get; set; }
        public string PatientName { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string PatientCode { get; set; }
        public string DoctorName { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public bool InGroup { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public string NewId { get; set; }
        public string GroupId { get; set; }
        public string ConclusionOfDoctor { get; set; }
        public string MasterNote { get; set; }
        public string ConversationMessage { get; set; }
        public string ClinicalInfo { get; set; }
        public string Tags { get; set; }
    }
}
