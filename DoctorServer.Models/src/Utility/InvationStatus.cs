namespace DoctorServer.Models.Utility
{
    /// <summary>
    /// Invited is 0, matching MemberStatus.Invited, so an unset value reads as Invited.
    /// </summary>
    public enum InvationStatus
    {
        Invited = 0,
        /// <summary>
        /// Same value as Invited: a new invitation waiting for an answer.
        /// </summary>
        Pending = Invited,
        Accept = 1,
        Reject = 2
    }
}
