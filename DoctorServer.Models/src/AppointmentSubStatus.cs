namespace DoctorServer.Models
{
    /// <summary>
    /// UnProcessed is 0, the unset default. Sub-status 3 (Called) is unrelated to AppointmentStatus
    /// 3 (Arrived), so don't cast between them.
    /// </summary>
    public enum AppointmentSubStatus
    {
        /// <summary>
        /// Mới tạo lịch hẹn, chưa xử lý
        /// </summary>
        UnProcessed = 0,
        /// <summary>
        /// Đang xử lý
        /// </summary>
        Processing = 1,
        /// <summary>
        /// Đã gọi nhưng máy bận
        /// </summary>
        CantCall = 2,
        /// <summary>
        /// Đã xử lý xong
        /// </summary>
        Called = 3,
        /// <summary>
        /// Máy bận
        /// </summary>
        Busy = 4,
        /// <summary>
        /// Chờ xx kiểm tra
        /// </summary>
        WaitStaffCheck = 5,
        /// <summary>
        /// Chờ bệnh nhân kiểm tra
        /// </summary>
        WaitCustomerCheck = 6,

    }
}
