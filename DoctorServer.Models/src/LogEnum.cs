/*
 * Kinds of logged action on a visit, numbered 1 to 31 without gaps, each with a Vietnamese display
 * label in a Description attribute that can be read through reflection.
 */
using System.ComponentModel;

namespace DoctorServer.Models
{
    public enum LogEnum
    {
        [Description("Tạo ca khám")]
        ADD_VISIT = 1,
        [Description("Sửa ca khám")]
        EDIT_VISIT = 2,
        /// <summary>
        /// The receipt and payment labels end in a colon and space, so an amount joined after them
        /// reads as label then value.
        /// </summary>
        [Description("Nhập phiếu thu, số tiền: ")]
        ADD_RECEIPT = 3,
        [Description("Nhập phiếu chi, số tiền: ")]
        ADD_PAYMENT = 4,
        /// <summary>
        /// Several labels, such as this one and SHARE_VISIT's, keep a trailing space, so text
        /// joined after them stays separated.
        /// </summary>
        [Description("Thêm chỉ định ")]
        ADD_APPOINTMENT = 5,
        [Description("Sửa chỉ định ")]
        EDIT_APPOINTMENT = 6,
        [Description("Xóa chỉ định")]
        DELETE_APPOINTMENT = 7,
        [Description("Tất toán ca khám")]
        COMPELETED_PAYMENT = 8,
        [Description("Thêm/sửa ảnh ca khám")]
        ADD_OR_EDIT_IMAGE = 9,
        [Description("Thêm/sửa tài liệu pdf của ca khám")]
        ADD_OR_EDIT_PDF = 10,
        [Description("Xóa tài liệu pdf của ca khám")]
        DELETE_PDF = 11,
        [Description("Xóa ảnh ca khám")]
        DELETE_IMAGE = 12,
        [Description("Xóa tài liệu của ca khám")]
        DELETE_DOCUMENT = 13,
        [Description("Thêm/sửa bệnh sử")]
        ADD_EDIT_DISEASE = 14,
        [Description("Thêm tài liệu ca khám")]
        ADD_DOCUMENT = 15,
        [Description("Sửa tài liệu ca khám")]
        EDIT_DOCUMENT = 16,
        [Description("Xóa bệnh sử")]
        DELETE_DISEASE = 17,
        [Description("Sửa lý do khám")]
        EDIT_VISIT_REASON = 18,
        [Description("Sửa phòng khám")]
        EDIT_VISIT_ROOM = 19,
        [Description("Cập nhật trạng thái ca khám")]
        UPDATE_VISIT_STATUS = 20,
        [Description("Sửa thông tin lâm sàng")]
        EDIT_CLILIC_INFO = 21,
        [Description("Sửa thông tin ca khám")]
        EDIT_VISIT_INFO = 22,
        [Description("Chia sẻ ca khám cho nhóm ")]
        SHARE_VISIT = 23,
        [Description("Gửi thông tin ca khám cho BN")]
        SENT_INFO_TO_PATIENT = 24,
        [Description("Sửa kết luận của bác sỹ")]
        EDIT_CONCLUSION = 25,
        [Description("In phiếu chỉ định")]
        PRINT_CLINICAL_RECORD = 26,
        /// <summary>
        /// The LIS result labels pair with LIS_RESULT_INVALID at 30; the numbers, not the labels,
        /// are what distinguish these entries.
        /// </summary>
        [Description("KQ XN cho chỉ định ")]
        LIS_RESULT = 27,
        /// <summary>
        /// This label ends with a colon and space, so a value joined after it reads as label then
        /// value.
        /// </summary>
        [Description("Lỗi: không tồn tại OT Code ứng với chỉ số: ")]
        LIS_RESULT_OT_NOT_EXIST = 28,
        [Description("Sửa chẩn đoán ban đầu")]
        EDIT_DIAGNOSEINIT = 29,
        [Description("Bỏ valid KQ XN cho chỉ định ")]
        LIS_RESULT_INVALID = 30,
        [Description("Sửa đánh giá CLS của tin ca khám")]
        EDIT_SUBCLILIC_CONCLU = 31,
    }
}
