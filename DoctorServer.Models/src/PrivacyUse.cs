/*
 * Scope of use numbered 1 to 3; an unset 0 matches none.
 */
namespace DoctorServer.Models
{
    public enum PrivacyUse
    {
        System = 1,
        Group = 2,
        OnlyMe = 3
    }
}
