namespace DoctorServer.Models
{
    /// <summary>
    /// No 0 member, so an unset policy matches none. OnlyMe is 1 here but 3 in OrderPrivacy and
    /// PrivacyUse.
    /// </summary>
    public enum PrivacyPolicy
    {
        /// <summary>
        /// riêng tư
        /// </summary>
        OnlyMe = 1,
        /// <summary>
        /// những người cùng nhóm hiện tại + các bác sỹ đã chia sẻ ca khám
        /// </summary>
        MyGroup = 2,
        /// <summary>
        /// tất cả
        /// </summary>
        AllDoctor = 3,
        /// <summary>
        /// tất cả, bao gồm bệnh nhân. Trường hợp này có thể không cần group
        /// </summary>
        Patient = 4
    }
}
