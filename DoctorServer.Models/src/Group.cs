using DoctorServer.Models.Utility;
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Models
{
    /// <summary>
    /// Clinic group (phòng khám / nhóm) with its feature settings. Status -1 marks a closed group.
    /// Every bool flag reads as false and every list as null until assigned.
    /// </summary>
    public class Group : MongoObject
    {
        public string Name { get; set; }
        public string ShortCode { get; set; }
        public string URLImage { get; set; }
        public ObjectId CreatorId { get; set; }
        /// <summary>
        /// 0 for an open group; -1 for a closed one.
        /// </summary>
        public int Status { get; set; }
        public ObjectId DistrictId { get; set; }
        /// <summary>
        /// The viewing member's role as an int, filled in memory when the menu tree is built.
        /// It is not a setting of the group itself.
        /// </summary>
        public int Role { get; set; }
        public List<ObjectId> FormReportIds { get; set; }

        /// <summary>
        /// Có bật nhóm Theo dõi COVID không
        /// </summary>
        public bool isCovidGroup { get; set; }
        /// <summary>
        /// Tự động thêm bệnh nhân vào danh sách theo dõi điều trị
        /// </summary>
        public bool isAutoAddTreatmentPatient { get; set; }
        public bool isLoadByPermission { get; set; }
        /// <summary>
        /// Được tạo tài khoản bệnh nhân nhanh
        /// </summary>
        public bool isCreatePatientAccountQuickly { get; set; }
        public bool IsAutoCreatePatientAccount { get; set; }
        public bool IsUseListPatient { get; set; }
        public bool DefaultUseListPatient { get; set; }
        public List<DefaultColumnDetail> DefaultColumnDetail { get; set; }
        public bool IsOrderBySosRange { get; set; }
        public bool IsFilterByDoctorPermission { get; set; }
        public List<DoctorPermission> DoctorPermissions { get; set; }
        public List<VisitDetailTab> VisitDetailTabs { get; set; }
        public string DefaultSortBy { get; set; }
        public bool IsUserFamilyMember { get; set; }
        public bool IsUsePharmacist { get; set; }
        /// <summary>
        /// Khổ giấy in đơn thuốc, a free string.
        /// </summary>
        public string PaperSizePrintPrescription { get; set; }
        public bool IsUseApprovePrescription { get; set; }
        public bool isUseDividePatientRoom { get; set; }
        public bool IsUseReminder { get; set; }
        public bool IsUseCDSRule { get; set; }
        public bool IsUseMedicalOrder { get; set; }
        public bool IsUseWaitingPage { get; set; }
        public bool IsUseChat { get; set; }
        public bool IsUseVideoCall { get; set; }
        public bool IsUseGroupStatistic { get; set; }
        public bool IsUsePatientGroup { get; set; }
        public bool IsUserUpdateIdCategory { get; set; }
        public bool IsUserUpdateForm { get; set; }
        public bool IsUserUpdateMedicine { get; set; }
        public bool IsUseTreatmentProcess { get; set; }
        public bool IsUseReminderSupportClinicalDecision { get; set; }
        public bool isDoctorSelectRoom { get; set; }
        public bool IsChangePresciptionStatus { get; set; }
        public bool IsUsePrescriptionDeliveryInfo { get; set; }

        #region HIS
        public bool IsConnectToHIS { get; set; }
        public string HISURL { get; set; }
        public string HISKey { get; set; }
        public string HISName { get; set; }
        public bool SynchronyVisitToHIS { get; set; }
        public bool GetHISMedicinePrice { get; set; }
        public bool GetHISServicePrice { get; set; }
        public bool PushSubclinicalToHIS { get; set; }
        public string HISMedicineURL { get; set; }
        public string HISMedicineKey { get; set; }
        public string HISMedicineName { get; set; }
        #endregion

        public bool IsUseRegisterPP { get; set; }
        public string RegisterFormPP { get; set; }
        /// <summary>
        /// Form ids; the request sends them as strings and the response as id/name items.
        /// </summary>
        public List<ObjectId> RegisterPPForms { get; set; }
        public bool IsUseClinicalInforPP { get; set; }
        public List<ObjectId> ClinicalFormsWeb { get; set; }
        public List<ObjectId> ClinicalFormsMobile { get; set; }
        public bool PushNotifyToUpdateRecord { get; set; }
        public List<PushNotifyTime> PushNotifyTimes { get; set; }
        public bool IsUseFormConclusion { get; set; }
        public bool IsUseWebhook { get; set; }
        public bool IsUseListNDetailVisit { get; set; }
        public bool AutoConvert2InProgressVisit { get; set; }
        public bool AutoConvert2FinishedVisit { get; set; }
        public TemplateDrugList TemplateDrugList { get; set; }
        public SubClinicalSendType SubClinicalSendType { get; set; }
        /// <summary>
        /// Plain int, as in SaveGroupRequest and GroupInfoResponse; values follow
        /// Utility.OrderPrintType (1 to 3), and 0 means unset.
        /// </summary>
        public int OrderPrintType { get; set; }
        public bool GetVisitByRoomOrDoctor { get; set; }
        public string SubclinicalResultLink { get; set; }

        #region Print headers
        public string PrintPrescriptionHeader { get; set; }
        public string PrintClinicalFormHeader { get; set; }
        public string PrintClinicalFormHeaderA5 { get; set; }
        public string LaboratoryResultHeader { get; set; }
        #endregion

        public string LISURL_GetTestSampleId { get; set; }
        public string LISPartnerCode { get; set; }
        public bool LIS_AutoSent { get; set; }
        public bool PrescriptionIsShowActiveIngredient { get; set; }
        public List<DefaultObservationVitalSign> DefaultObservationVitalSigns { get; set; }
        public List<string> PhanLoaiChuyenKhoa { get; set; }
        public List<string> PhanLoaiChuyenKhoaKhac { get; set; }
        public string ZaLo_OA_ID { get; set; }
        public string ZL_GAPIT_TokenSecret { get; set; }
        public string ZL_GAPIT_TokenId { get; set; }
        public bool IsShowSubclinicalVisitCode { get; set; }
        public bool IsSendVisitResult2Patient { get; set; }
    }
}
