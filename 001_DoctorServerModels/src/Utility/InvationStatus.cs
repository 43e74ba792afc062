namespace DoctorServer.Models.Utility
{
    /// <summary>
    /// Invited is 0, matching MemberStatus.Invited, so an unset value reads as Invited.
    /// </summary>
    public enum InvationStatus
    {
        Invited = 0,
        Accept = 1,
        Reject = 2
    }
}
