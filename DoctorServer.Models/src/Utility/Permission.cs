/*
 * Admin at 1 is the only member; an unset 0 matches none.
 */
namespace DoctorServer.Models.Utility
{
    public enum Permission
    {
        Admin = 1
    }
}
