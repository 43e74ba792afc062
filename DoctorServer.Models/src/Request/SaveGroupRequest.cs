using DoctorServer.Models.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    /// <summary>
    /// Only Name is required. FormReportIds may arrive null rather than empty.
    /// </summary>
    [Serializable]
    public class AddGroupRequest
    {
        [Required(ErrorMessage ="Tên nhóm không được để trống!")]
        public string Name { get; set; }
        public string UrlImage { get; set; }
        public List<string> FormReportIds { get; set; }
        public string ShortCode { get; set; }
    }

    /// <summary>
    /// Type is a plain int that is not constrained here; it is zero when omitted.
    /// </summary>
    [Serializable]
    public class PrintHeaderRequest
    {
        public int Type { get; set; }
        public string Id { get; set; }
        public string Content { get; set; }
    }

    /// <summary>
    /// Full group settings; inherits Name, UrlImage, FormReportIds and ShortCode. Every flag is a
    /// non-nullable bool, so an omitted flag binds to false and the payload cannot say "leave
    /// unchanged".
    /// </summary>
    [Serializable]
    public class SaveGroupRequest : AddGroupRequest
    {
        public string Id { get; set; }
        public string AliasName { get; set; }
        public bool isCovidGroup { get; set; }
        public bool isAutoAddTreatmentPatient { get; set; }   //Tự động thêm vào danh sách điều trị
        public bool isLoadByPermission { get; set; }
        public bool isCreatePatientAccountQuickly { get; set; }  //tự động tạo bệnh án k cần hỏi
        public bool IsUseListPatient { get; set; }    //danh sách bệnh nhân
        public bool DefaultUseListPatient { get; set; }    //Mặc định là danh sách bệnh nhân
        /// <summary>
        /// This list and the other list settings may be null when omitted; nothing defaults them to
        /// empty.
        /// </summary>
        public List<DefaultColumnDetail> DefaultColumnDetail { get; set; }
        public bool IsOrderBySosRange { get; set; }    //Sắp xếp theo điểm sos
        public bool IsFilterByDoctorPermission { get; set; }    //bật quyền k theo BSphụ trách
        public List<DoctorPermission> DoctorPermissions { get; set; }
        public List<VisitDetailTab> VisitDetailTabs { get; set; }
        public bool IsUserFamilyMember { get; set; }    //hiển thị nút mời xem ba
        public bool IsUsePharmacist { get; set; }   //dược sĩ mua thuốc
        /// <summary>
        /// A free string; no set of sizes is enforced here.
        /// </summary>
        public string PaperSizePrintPrescription { get; set; }  //kích cỡ in
        public bool IsUseApprovePrescription { get; set; }  //bác sĩ ký duyệt đơn thuốc
        public bool isUseDividePatientRoom { get; set; }  //sử dụng phân phòng
        public bool IsUseReminder { get; set; }  //Sử dụng việc cần làm
        public bool IsUseCDSRule { get; set; }  //Sử dung cảnh báo chỉ số
        public bool IsUseMedicalOrder { get; set; }  //Y lênh xác nhận không
        public bool IsUseWaitingPage { get; set; }  //Hiển thị trang chờ
        public bool IsUseChat { get; set; }  //Nhắn tin
        public bool IsUseVideoCall { get; set; }  //Gọi video
        public bool IsUseGroupStatistic { get; set; }  //Thống kê trong form bệnh án
        public bool IsUsePatientGroup { get; set; }  //Nhóm bệnh nhân
        public bool IsUserUpdateIdCategory { get; set; }    //Bật sửa và sao chép trên danh mục
        public bool IsUserUpdateForm { get; set; }  //Bật sửa và sao chép trên form
        public bool IsUserUpdateMedicine { get; set; }  //Bật sửa và sao chép trên thuốc, liều dùng
        public bool IsUseTreatmentProcess { get; set; }  //Hiển thị tab quá trình điều trị
        public bool IsUseReminderSupportClinicalDecision { get; set; }  //Hiển thị nhắc nhở lâm sàng
        public bool isDoctorSelectRoom { get; set; }  //Bác sĩ tự do chọn phòng
        public bool IsChangePresciptionStatus { get; set; } //thay đổi trạng thái
        public bool IsUsePrescriptionDeliveryInfo { get; set; } //thông tin người giao
        /// <summary>
        /// The HIS URL, key and name below are plain strings with no format check.
        /// </summary>
        public bool IsConnectToHIS { get; set; }    //kết nối HIS
        public string HISName { get; set; }
        public bool SynchronyVisitToHIS { get; set; }
        public string HISURL { get; set; }
        public string HISKey { get; set; }
        public bool GetHISMedicinePrice { get; set; }   //get giá thuốc
        public bool GetHISServicePrice { get; set; }    //get giá dịch vụ
        public bool IsUseRegisterPP { get; set; } //kết nối PP
        /// <summary>
        /// RegisterPPForms is a list, while RegisterFormPP is a single value; both exist side by
        /// side.
        /// </summary>
        public List<string> RegisterPPForms { get; set; }
        public string RegisterFormPP { get; set; }
        public bool IsUseClinicalInforPP { get; set; } //dữ liệu lâm sàng PP
        /// <summary>
        /// Web and mobile clinical forms are kept as separate lists, and either may be null.
        /// </summary>
        public List<string> ClinicalFormsWeb { get; set; }
        public List<string> ClinicalFormsMobile { get; set; }   
        public bool PushNotifyToUpdateRecord { get; set; } //thông báo cho BN cập nhật BAĐT
        public List<PushNotifyTime> PushNotifyTimes { get; set; }   //Thời gian thông báo
        public bool IsUseFormConclusion { get; set; }   //Sử dụng form kết luận bệnh án
        public bool IsUseWebhook { get; set; }  //Gửi tin nhắn thông báo kết quả bệnh án
        public bool IsUseListNDetailVisit { get; set; }  //Cho phép thao tác trên 2 nhóm
        public bool GetVisitByRoomOrDoctor { get; set; }  //Lấy bệnh án của bác sĩ hoặc phong
        public bool AutoConvert2InProgressVisit { get; set; }   //bệnh án mới => Đang điều trị
        public bool AutoConvert2FinishedVisit { get; set; }   //bệnh án đang điều trị => Kết thúc
        public bool PushSubclinicalToHIS { get; set; }  //push cdha/xet nghiệm sang HIS
        public TemplateDrugList TemplateDrugList { get; set; }
        public SubClinicalSendType SubClinicalSendType { get; set; }
        public string DefaultSortBy { get; set; }
        /// <summary>
        /// A plain int that is zero when omitted, like DefaultSortBy left null.
        /// </summary>
        public int OrderPrintType { get; set; }
        public string SubclinicalResultLink { get; set; }
        public string LISURL_GetTestSampleId { get; set; }
        public string LISPartnerCode { get; set; }
        public bool PrescriptionIsShowActiveIngredient { get; set; }
        public List<DefaultObservationVitalSign> DefaultObservationVitalSigns { get; set; }
        public string HISMedicineURL { get; set; }
        public string HISMedicineKey { get; set; }
        public string HISMedicineName { get; set; }

        //phân loại phòng khám chuyên khoa
        public List<string> PhanLoaiChuyenKhoa { get; set; }
        /// <summary>
        /// A second list alongside PhanLoaiChuyenKhoa; both may be null.
        /// </summary>
        public List<string> PhanLoaiChuyenKhoaKhac { get; set; }
        /// <summary>
        /// Like the other flags, this binds to false when omitted.
        /// </summary>
        public bool LIS_AutoSent {get;set;}
        public string ZaLo_OA_ID { get; set; }
        public string ZL_GAPIT_TokenSecret { get; set; }
        public string ZL_GAPIT_TokenId { get; set; }
        public bool IsShowSubclinicalVisitCode { get; set; }
        public bool IsSendVisitResult2Patient { get; set; }
    }
}
