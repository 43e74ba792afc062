/*
 * Active is 0, so an unset account status reads as Active, not Undefined.
 */
namespace DoctorServer.Models.Utility
{
    public enum AccountStatus
    {
        Undefined = -1,
        Active = 0,
        Pending = 1,
        Inactive = 2,
        DisposeAccount = 99
    }
}
