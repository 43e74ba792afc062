namespace DoctorServer.Models
{
    /// <summary>
    /// Declaration order isn't numeric. Values fall in bands 0 to 4, 10 to 17 and 20 to 29, plus
    /// KickGroup at 99, leaving 5 to 9 and 18 to 19 unused. Visit is 0, so an unset type reads as
    /// Visit. InviteGroup, InviteRoom, InviteRoomTimer and InviteRoomTimerStart share one summary
    /// text, so go by name and number rather than the summary.
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// thông tin cuộc khám
        /// </summary>
        Visit = 0,
        /// <summary>
        /// cuộc điện thoại đến/đi
        /// </summary>
        Communication = 1,
        /// <summary>
        /// lịch
        /// </summary>
        Calendar = 2,
        /// <summary>
        /// lời mời vào phòng bệnh
        /// </summary>
        InviteGroup = 3,
        /// <summary>
        /// lời mời vào phòng bệnh

        /// </summary>
        InviteRoomTimer = 14,
        /// <summary>
        /// lời mời vào phòng bệnh
        /// </summary>
        InviteRoomTimerStart = 15,

        /// <summary>
        /// lời mời vào phòng bệnh
        /// </summary>
        InviteRoom = 4,
        /// <summary>
        /// lời mời vào phòng bệnh nhân
        /// </summary>
        InvitePatientRoom = 10,
        /// <summary>
        /// lời mời vào phòng bệnh nhân - đếm ngược
        /// </summary>
        InvitePatientRoomTimer = 16,
        /// <summary>
        /// lời mời vào phòng bệnh nhân - đếm ngược
        /// </summary>
        InvitePatientRoomStart = 17,

        /// <summary>
        /// tin nhắn hội thoại
        /// </summary>
        Conversation = 11,
        /// <summary>
        /// tin nhắn hội thoại trong ca khám
        /// </summary>
        ChatInVisit = 12,
        /// <summary>
        /// cập nhật thông tin F
        /// </summary>
        CovidRecord = 13,
        /// <summary>
        /// lưu đơn thuốc
        /// </summary>
        PrescriptionSave = 20,
        /// <summary>
        /// duyệt/hủy đơn thuốc
        /// </summary>
        PrescriptionApprove = 21,
        /// <summary>
        /// tin nhắn yêu cầu tiếp nhận bệnh nhân
        /// </summary>
        ReceivingPatient = 22,
        /// <summary>
        /// kích đi khỏi nhóm
        /// </summary>
        KickGroup = 99,

        /// <summary>
        /// đăng ký nhận thông tin note liên tuc quy trình điều trị
        /// </summary>
        TreatmentProcessReminder = 23,
        /// <summary>
        /// thông báo nhắc nhở bác sỹ about bệnh nhân
        /// </summary>
        DoctorReminder = 24,

        /// <summary>
        /// hủy order thất bại
        /// </summary>
        CancelOrderFail = 25,
        /// <summary>
        /// Cảnh báo lâm sàng
        /// </summary>
        SubclinicalVisitWarning = 26,
        /// <summary>
        /// kích hoạt điều kiện CDS rule - hỗ trợ lâm sàng
        /// </summary>
        CDSRule = 27,
        /// <summary>
        /// thêm chỉ định thất bại
        /// </summary>
        AddClinicalResultFail = 28,
        /// <summary>
        /// xóa chỉ định thất bại
        /// </summary>
        DeleleCLSFail = 29
    }
}
