using MongoDB.Bson;

namespace DoctorServer.Models
{
    /// <summary>
    /// Join document that grants one role to one GroupUser.
    /// </summary>
    public class GroupUserRole : MongoObject
    {
        public ObjectId GroupUserId { get; set; }
        public ObjectId RoleId { get; set; }
    }
}
