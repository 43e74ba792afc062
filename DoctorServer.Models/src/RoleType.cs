namespace DoctorServer.Models
{
    /// <summary>
    /// No 0 member. Owner has the lowest value and Member the highest.
    /// </summary>
    public enum RoleType
    {
        Owner = 1,
        Admin = 2,
        Member = 3,

        // Names used for GroupMember.RoleType. They share the values above, so a stored 1, 2 or 3
        // reads the same under either name.
        GroupOwner = Owner,
        GroupAdmin = Admin,
        Normal = Member,
        ROOT = Owner,
        ADMIN = Admin,
        AdminChief = Owner
    }
}
