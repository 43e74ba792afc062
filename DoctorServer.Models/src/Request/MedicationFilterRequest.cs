/*
 * Medication search with a keyword, paging, a group, a manager-page flag and an optional status
 * that may stay null.
 */
namespace DoctorServer.Models.Request
{
    public class MedicationFilterRequest
    {
        public string keyword { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public string GroupId { get; set; }
        public bool FromManagerPage { get; set; }
        public int? Status { get; set; }
    }
}
