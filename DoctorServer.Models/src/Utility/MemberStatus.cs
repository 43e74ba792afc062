/*
 * Invited is 0, so an unset member status reads as Invited, not Active.
 */
namespace DoctorServer.Models.Utility
{
    public enum MemberStatus
    {
        Active = 1,
        Invited = 0,
        LeftGroup = 2
    }
}
