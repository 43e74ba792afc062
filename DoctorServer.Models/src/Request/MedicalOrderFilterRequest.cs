/*
 * Order search by optional type and keyword, with page and pageSize that are both 0 unless sent.
 */
namespace DoctorServer.Models.Request
{
    public class MedicalOrderFilterRequest
    {
        public OrderType? type { get; set; }
        public string keyword { get; set; }
        public int page { get; set; }
        public int pageSize { get; set; }
    }
}
