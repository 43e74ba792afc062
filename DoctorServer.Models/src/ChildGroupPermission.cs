namespace DoctorServer.Models
{
    /// <summary>
    /// VisitInfoLevel1 is 2 and VisitInfoLevel2 is 3, and no member is 0.
    /// </summary>
    public enum ChildGroupPermission
    {
        /// <summary>
        /// thông tin bệnh nhân
        /// </summary>
        PatientInfo  = 1,
        /// <summary>
        /// thông tin ca điều trị mức 1
        /// </summary>
        VisitInfoLevel1 = 2,
        /// <summary>
        /// thông tin ca điều trị mức 2
        /// </summary>
        VisitInfoLevel2 = 3,
    }
}
