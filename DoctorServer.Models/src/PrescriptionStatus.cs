namespace DoctorServer.Models
{
    /// <summary>
    /// Unnumbered members follow the previous one: Retired 1, EnterInError 2, Querying 6 and
    /// Exported 10.
    /// </summary>
    public enum PrescriptionStatus
    {
        New = 0,
        Retired,
        EnterInError,
        Saved = 5,
        Querying,
        Denied = 8,
        Approved = 9,
        Exported,
        /// <summary>
        /// Approved, with the examination still to come.
        /// </summary>
        ApprovedWaitingForExam = 11,
        Received = 15,
        Cancelled = 20
    }
}
