namespace DoctorServer.Models
{
    /// <summary>
    /// NA is 0, so an appointment whose status was never set reads as NA. Values are explicit, so
    /// reordering members keeps their numbers.
    /// </summary>
    public enum AppointmentStatus
    {
        /// <summary>
        /// NA} - where this resource is no actually available for appointment (deleted in a typical workflow but is not an error) [Warning] Applications SHOULD not use {{AppointmentStatus.NA.checked = true)
        /// </summary>
        NA = 0,
        /// <summary>
        /// Pending} - Chờ xử lý
        /// </summary>
        Pending = 1,
        
        /// <summary>
        /// Booked} - Đã lên lịch
        /// </summary>
        Booked = 2,

        /// <summary>
        /// Arrived} - Bệnh nhân đã đến
        /// </summary>
        Arrived = 3,

        /// <summary>
        /// Fulfilled} - đã khám xong
        /// </summary>
        Fulfilled = 4,
        /// <summary>
        /// Cancelled} - đã hủy
        /// </summary>
        Cancelled = 5,
        /// <summary>
        /// NoShow} - không có mặt theo lịch
        /// </summary>
        NoShow = 6

    }
}
