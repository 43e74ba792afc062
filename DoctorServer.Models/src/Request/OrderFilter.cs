/*
 * Order search with an optional type, a keyword and skip/take paging.
 */
namespace DoctorServer.Models.Request
{
    public class OrderFilter
    {
        public OrderType? type { get; set; }

        public string keyword { get; set; }

        public int skip { get; set; }

        public int take { get; set; }
    }
}
