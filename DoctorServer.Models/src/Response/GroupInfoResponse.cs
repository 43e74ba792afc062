using DoctorServer.Models.Utility;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    /// <summary>
    /// Group feature settings layered on GroupResponse. Every bool flag reads as false unless
    /// assigned, DefaultSortBy starts as "sos", and the enum-typed settings start at their zero
    /// value. Lists stay null unless filled.
    /// </summary>
    public class GroupInfoResponse : GroupResponse
    {
        /// <summary>
        /// Có bật nhóm Theo dõi COVID không
        /// </summary>
        public bool isCovidGroup { get; set; }

        /// <summary>
        /// Có tự động thêm bệnh nhân theo dõi điều trị
        /// </summary>
        public bool isAutoAddTreatmentPatient { get; set; }

        /// <summary>
        /// Có tự động thêm bệnh nhân theo Lượt phòng bệnh
        /// </summary>
        public bool isLoadByPermission { get; set; }

        /// <summary>
        /// Được tạo tài khoản bệnh nhân nhanh
        /// </summary>
        public bool isCreatePatientAccountQuickly { get; set; }

        /// <summary>
        /// Sử dụng danh sách bệnh nhân Ngoại trú / Nội trú / Theo dõi điều trị
        /// </summary>
        public bool IsUseListPatient { get; set; }

        /// <summary>
        /// Default: 1 => hiển danh sách bệnh nhân Ngoại trú / Nội trú / Theo dõi điều trị
        /// </summary>
        public bool DefaultUseListPatient { get; set; }

        /// <summary>
        /// Danh sách column hiển thị
        /// </summary>
        public List<DefaultColumnDetail> DefaultColumnDetail { get; set; }

        /// <summary>
        /// Mặc định khi vào load danh sách bệnh nhân thì sắp xếp theo lĩnh vực sos = false hay 
        /// </summary>
        public bool IsOrderBySosRange { get; set; }

        /// <summary>
        /// Lọc bệnh nhân theo quyền
        /// </summary>
        public bool IsFilterByDoctorPermission { get; set; }

        /// <summary>
        /// Quyền của với bệnh nhân
        /// </summary>
        public List<DoctorPermission> DoctorPermissions { get; set; }
        /// <summary>
        /// Những Tab sẽ hiển thì bệnh bệnh án
        /// </summary>
        public List<VisitDetailTab> VisitDetailTabs { get; set; }
        
        /// <summary>
        /// Sắp xếp mặc định của danh sách bệnh nhân
        /// </summary>
        public string DefaultSortBy { get; set; } = "sos";

        /// <summary>
        /// Có sử dụng thông tin của thành viên gia đình
        /// </summary>
        public bool IsUserFamilyMember { get; set; }

        /// <summary>
        /// Có sử dụng tính trược dược không
        /// </summary>
        public bool IsUsePharmacist { get; set; }

        /// <summary>
        /// Khổ giấy in đơn thuốc
        /// </summary>
        public string PaperSizePrintPrescription { get; set; }

        /// <summary>
        /// Có sử dụng tính năng duyệt đơn thuốc
        /// </summary>
        public bool IsUseApprovePrescription { get; set; }

        /// <summary>
        /// Có sử dụng tính năng chia phòng bệnh
        /// </summary>
        public bool isUseDividePatientRoom { get; set; }

        /// <summary>
        /// Sử dụng tính năng nhắc nhở
        /// </summary>
        public bool IsUseReminder { get; set; }

        /// <summary>
        /// Sử dụng tính năng cảnh báo lâm sàng
        /// </summary>
        public bool IsUseCDSRule { get; set; }

        /// <summary>
        /// Sử dụng tính năng y lệnh thực hiện
        /// </summary>
        public bool IsUseMedicalOrder { get; set; }

        /// <summary>
        /// Sử dụng tính năng trang chờ nhóm bệnh nhân
        /// </summary>
        public bool IsUseWaitingPage { get; set; }

        /// <summary>
        /// Sử dụng tính năng chat với bệnh nhân
        /// </summary>
        public bool IsUseChat { get; set; }

        /// <summary>
        /// Sử dụng tính năng video call
        /// </summary>
        public bool IsUseVideoCall { get; set; }

        /// <summary>
        /// Sử dụng thống kê nhóm
        /// </summary>
        public bool IsUseGroupStatistic { get; set; }

        /// <summary>
        /// Sử dụng nhóm bệnh nhân
        /// </summary>
        public bool IsUsePatientGroup { get; set; }

        /// <summary>
        /// Có cho phép cập nhật ID khi user chọn danh mục bệnh nhân
        /// </summary>
        public bool IsUserUpdateIdCategory { get; set; }

        /// <summary>
        /// Có cho phép sửa biểu mẫu
        /// </summary>
        public bool IsUserUpdateForm { get; set; }

        /// <summary>
        /// Có cho phép cập nhật danh mục thuốc
        /// </summary>
        public bool IsUserUpdateMedicine { get; set; }

        /// <summary>
        /// Dùng tính năng theo dõi điều trị
        /// </summary>
        public bool IsUseTreatmentProcess { get; set; }

        /// <summary>
        /// Dùng tính năng nhắc nhở hỗ trợ ra quyết định lâm sàng
        /// </summary>
        public bool IsUseReminderSupportClinicalDecision { get; set; }

        /// <summary>
        /// Cho phép bác sĩ chọn phòng khám
        /// </summary>
        public bool isDoctorSelectRoom { get; set; }

        /// <summary>
        /// Cho phép chức năng thay đổi trạng thái phiếu khám( chưa khám -> hoàn thành, chưa khám -> Đã khám)
        /// </summary>
        public bool IsChangePresciptionStatus { get; set; }

        /// <summary>
        /// Sử dụng thông tin giao đơn thuốc
        /// </summary>
        public bool IsUsePrescriptionDeliveryInfo { get; set; }

        #region HIS

        /// <summary>
        /// Có kết nối đến HIS hay không
        /// </summary>
        public bool IsConnectToHIS { get; set; }

        /// <summary>
        /// Url của HIS
        /// </summary>
        public string HISURL { get; set; }

        /// <summary>
        /// Key của HIS
        /// </summary>
        public string HISKey { get; set; }

        /// <summary>
        /// Tên dịch vụ
        /// </summary>
        public string HISName { get; set; }

        /// <summary>
        /// Đồng bộ dữ liệu phiếu khám qua HIS
        /// </summary>
        public bool SynchronyVisitToHIS { get; set; }

        /// <summary>
        /// Lấy giá thuốc từ HIS
        /// </summary>
        public bool GetHISMedicinePrice { get; set; }

        /// <summary>
        /// Lấy giá dịch vụ từ HIS
        /// </summary>
        public bool GetHISServicePrice { get; set; } 

        #endregion

        /// <summary>
        /// Push tới HIS kết quả cận lâm sàng
        /// </summary>
        public bool PushSubclinicalToHIS { get; set; }

        /// <summary>
        /// Sử dụng tính năng thông tin đăng ký
        /// </summary>
        public bool IsUseRegisterPP { get; set; }

        /// <summary>
        /// Biểu mẫu đăng ký khám
        /// </summary>
        public string RegisterFormPP { get; set; }

        /// <summary>
        /// Danh sách biểu mẫu đăng ký khám
        /// </summary>
        public List<BaseItemResponse> RegisterPPForms { get; set; }


        /// <summary>
        /// Sử dụng biểu mẫu nhập thông tin lâm sàng
        /// </summary>
        public bool IsUseClinicalInforPP { get; set; }

        /// <summary>
        /// Danh sách các biểu mẫu thông tin lâm sàng web
        /// </summary>
        public List<BaseItemResponse> ClinicalFormsWeb { get; set; }

        /// <summary>
        /// Danh sách các biểu mẫu thông tin lâm sàng mobile
        /// </summary>
        public List<BaseItemResponse> ClinicalFormsMobile { get; set; }

        /// <summary>
        /// Thông báo cần cập nhật thông tin phiếu khám
        /// </summary>
        public bool PushNotifyToUpdateRecord { get; set; }

        /// <summary>
        /// Thời người push thông báo cập nhật phiếu khám
        /// </summary>
        public List<PushNotifyTime> PushNotifyTimes { get; set; }

        /// <summary>
        /// Dùng biểu mẫu kết luận khám
        /// </summary>
        public bool isUseFormConclusion { get; set; }

        /// <summary>
        /// Sử dụng webhook
        /// </summary>
        public bool IsUseWebhook { get; set; }

        /// <summary>
        /// thành phố của group
        /// </summary>
        public string DistrictId { get; set; }

        /// <summary>
        /// trạng thái của group
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// Có sử dụng danh sách bệnh nhân dạng chi tiết phiên khám không
        /// </summary>
        public bool IsUseListNDetailVisit { get; set; }

        /// <summary>
        /// Có tự động chuyển trạng thái từ chưa khám sang đang khám
        /// </summary>
        public bool AutoConvert2InProgressVisit { get; set; }

        /// <summary>
        /// Có tự động chuyển trạng thái từ đang khám sang hoàn thành khám
        /// </summary>
        public bool AutoConvert2FinishedVisit { get; set; }

        /// <summary>
        /// Loại áp dụng mẫu thuốc
        /// </summary>
        public TemplateDrugList TemplateDrugList { get; set; }

        /// <summary>
        /// Loại chỉ định gửi cận lâm sàng
        /// </summary>
        public SubClinicalSendType SubClinicalSendType { get; set; }

        /// <summary>
        /// Hình thức in y lệnh
        /// </summary>
        public int OrderPrintType { get; set; }

        /// <summary>
        /// Ẩn hiện trường hợp không tìm thấy phiếu khám bằng account phòng khám hoặc bác sĩ tương ứng thì lấy dữ liệu dựa trên bệnh nhân y lệnh cần khám
        /// </summary>
        public bool GetVisitByRoomOrDoctor { get; set; }

        /// <summary>
        /// Link kết quả cận lâm sàng
        /// </summary>
        public string SubclinicalResultLink { get; set; }

        /// <summary>
        /// Lis đăng ký xet nghiệm = api HIS
        /// </summary>
        public string LISURL_GetTestSampleId { get; set; }

        /// <summary>
        /// Mã đối tác đăng kýx xét nghiê am từ HIS
        /// </summary>
        public string LISPartnerCode { get; set; }

        /// <summary>
        /// Có hiển thị hoạt chất trên in chỉ định dịch vụ, đơn thuốc hay không
        /// </summary>
        public bool PrescriptionIsShowActiveIngredient { get; set; }
        /// <summary>
        /// Quản lý dấu hiệu sinh tồn mặc định
        /// </summary>
        public List<DefaultObservationVitalSign> DefaultObservationVitalSigns { get; set; }
        #region HIS Kết nối API lấy danh mục thuốc

        /// <summary>
        /// Kết nối đến HIS lấy danh mục thuốc  đơn thuốc
        /// </summary>
        public string HISMedicineURL { get; set; }

        /// <summary>
        /// Key lấy thông tin danh mục thuốc
        /// </summary>
        public string HISMedicineKey { get; set; }

        /// <summary>
        /// Tên dịch vụ kết nối đến HIS => danh mục thuốc dơn thuốc
        /// </summary>
        public string HISMedicineName { get; set; } 

        #endregion
        #region Thông tin hỗ trợ 
        /// <summary>
        /// nội dung hỗ trợ
        /// </summary>
        public List<string> PhanLoaiChuyenKhoa { get; set; }
        /// <summary>
        /// tên khác của nội dung hỗ trợ
        /// </summary>
        public List<string> PhanLoaiChuyenKhoaKhac { get; set; }

        #endregion


        /// <summary>
        /// Cho phép tự động gửi LIS hay không nếu có kết nối LIS trong group đó
        /// </summary>
        public bool LIS_AutoSent { get; set; }

        /// <summary>
        /// Id của zalo offical => Nếu nhập vào thì sẽ cho phép gửi zalo
        /// </summary>
        public string ZaLo_OA_ID { get; set; }

        /// <summary>
        /// Secret key của API ZL_GAPIT
        /// </summary>
        public string ZL_GAPIT_TokenSecret { get; set; }

        /// <summary>
        /// Access Id của ZL_GAPIT
        /// </summary>
        public string ZL_GAPIT_TokenId { get; set; }

        /// <summary>
        /// Like the other flags, this reads as false unless assigned.
        /// </summary>
        public bool IsShowSubclinicalVisitCode { get; set; }
        /// <summary>
        /// Reads as false unless assigned.
        /// </summary>
        public bool IsSendVisitResult2Patient { get; set; }
    }
}
