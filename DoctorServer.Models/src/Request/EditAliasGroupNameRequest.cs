/*
 * Carries a group id, a group category id and the alias name to set.
 */
namespace DoctorServer.Models.Request
{
    public class EditAliasGroupNameRequest
    {
        public string groupId { get; set; }
        public string groupCategoryId { get; set; }
        public string aliasGroupName { get; set; }
    }
}
