/*
 * Paging filter for a user lookup: free text plus a page number and page size, which default to
 * page 1 of 10.
 */
namespace DoctorServer.Models.Request
{
    public class GetUserFilterRequest
    {
        public string Text { get; set; }
        public int Page { get; set; } = 1;
        public int PageSize { get; set; } = 10;
    }
}
