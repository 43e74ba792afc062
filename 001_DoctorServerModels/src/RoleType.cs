namespace DoctorServer.Models
{
    /// <summary>
    /// No 0 member. Owner has the lowest value and Member the highest.
    /// </summary>
    public enum RoleType
    {
        Owner = 1,
        Admin = 2,
        Member = 3
    }
}
