/*
 * Searches treatment processes by text within a group, paged by Skip and Take, with an admin-page
 * flag.
 */
namespace DoctorServer.Models.Request
{
    public class GetListTreatmentProcess
    {
        public string TextSearch { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
        public string GroupId { get; set; }
        public bool FromAdminPage { get; set; }
    }
}
