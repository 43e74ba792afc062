using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Models
{
    /// <summary>
    /// Membership of one user in one group, with the user's role, permissions, alias for the group
    /// and the folder (GroupCategory) it is filed under. CreatedDate is the join date.
    /// </summary>
    public class GroupMember : MongoObject
    {
        public ObjectId GroupId { get; set; }
        public ObjectId UserId { get; set; }
        public RoleType RoleType { get; set; }
        /// <summary>
        /// The user who added this member.
        /// </summary>
        public ObjectId Creator { get; set; }
        /// <summary>
        /// The member's own name for the group; when set it is shown instead of the group name.
        /// </summary>
        public string AliasName { get; set; }
        public ObjectId GroupCategoryId { get; set; }
        public List<DoctorPermission> DoctorPermissions { get; set; }
    }
}
