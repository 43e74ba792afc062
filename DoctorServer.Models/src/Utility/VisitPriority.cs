namespace DoctorServer.Models.Utility
{
    /// <summary>
    /// routine is 0, the unset default, and the numbers match MedicationRequestPriority member for
    /// member.
    /// </summary>
    public enum VisitPriority
    {
        /// <summary>
        /// Thường
        /// </summary>
        routine = 0,
        /// <summary>
        /// Khẩn cấp
        /// </summary>
        urgent = 1,
        /// <summary>
        /// Rất khẩn cấp
        /// </summary>
        asap = 2,
        /// <summary>
        /// Cấp cứu
        /// </summary>
        stat = 3
    }
}
