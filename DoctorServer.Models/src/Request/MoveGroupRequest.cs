/*
 * Moves a group under another group category, with both given by id.
 */
namespace DoctorServer.Models.Request
{
    public class MoveGroupRequest
    {
        public string groupId { get; set; }
        public string groupCategoryId { get; set; }
    }
}
