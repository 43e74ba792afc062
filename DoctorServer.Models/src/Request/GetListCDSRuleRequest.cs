/*
 * Searches CDS rules by name, group and status, paged with Skip and Take, with a flag for calls
 * from the admin page.
 */
namespace DoctorServer.Models.Request
{
    public class GetListCDSRuleRequest
    {
        public string Name { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
        public string GroupId { get; set; }
        public int Status { get; set; }
        public bool FromAdminPage { get; set; }
    }
}
