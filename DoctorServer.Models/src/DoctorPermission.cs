namespace DoctorServer.Models
{
    /// <summary>
    /// This is not a [Flags] enum and no member is 0. Doctor | Pharmacist is 2 | 3 = 3, which reads
    /// as Pharmacist, so combining values with | loses one.
    /// </summary>
    public enum DoctorPermission
    {
        /// <summary>
        /// diều phối viên
        /// </summary>
        Coordinator = 1,
        /// <summary>
        /// Bác sỹ
        /// </summary>
        Doctor = 2,
        /// <summary>
        /// Dược sỹ
        /// </summary>
        Pharmacist = 3,
        /// <summary>
        /// Bác sỹ tâm lý
        /// </summary>
        Psychiatrist = 4,
        /// <summary>
        /// Điều dưỡng
        /// </summary>
        Nursing = 5,
        /// <summary>
        /// Kê đơn
        /// </summary>
        EditPrescription = 6,
        /// <summary>
        /// Duyệt đơn thuốc
        /// </summary>
        ApprovePrescription = 7,
        /// <summary>
        /// Hủy duyệt đơn thuốc
        /// </summary>
        UnapprovePrescription = 8,
        /// <summary>
        /// Quản lý phòng bệnh
        /// </summary>
        PatientRoomManagement = 9,
        /// <summary>
        /// Nhóm tình nguyện viên
        /// </summary>
        Volunteer = 10,
        /// <summary>
        /// Values 12 to 18 are unused, and Tester sits alone at 19.
        /// </summary>
        Statistic = 11,

        /// <summary>
        /// Tester
        /// </summary>
        Tester = 19,

    }
}
