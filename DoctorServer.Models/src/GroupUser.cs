namespace DoctorServer.Models
{
    /// <summary>
    /// A named user group for system roles. Members are UserGroup rows and granted roles are
    /// GroupUserRole rows.
    /// </summary>
    public class GroupUser : MongoObject
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
