/*
 * Shapes a prescription for output. It holds the header and status, the people who created,
 * approved, updated, exported and submitted it, and the ordered medications. It also holds
 * follow-up and delivery details, examination findings and printing settings.
 * MedicationPrescriptionDetailResponse describes one medication request line, with its amounts and
 * the date it was authored.
 */
using DoctorServer.Models.Utility;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    /// <summary>
    /// VisitAgainAfter, ReExaminationDate, PaymentMethod, LabSampleCollectedDate and
    /// DaysOffWorkRequested are null when unset. The DateTime members are not nullable.
    /// </summary>
    public class PrescriptionResponse
    {
        public string Id { get;set;}
        public string Title { get; set; }
        public string PDFPath { get; set; }
        public string ShareToken { get; set; }
        public PrescriptionStatus Status { get; set; }
        public string VisitId { get; set; }
        public DateTime VisitDate { get; set; }
        public string CreatorId { get; set; }
        public string CreatorName { get; set; }
        public string CreatorRole { get; set; }
        public string ApproverId { get; set; }
        public string ApproverName { get; set; }
        public string ExportCode { get; set; }
        /// <summary>
        /// Null until assigned; each entry carries its own int Order.
        /// </summary>
        public List<MedicationPrescriptionDetailResponse> MedicationRequests { get; set; }
        public string UpdatorId { get; set; }
        public string UpdatorName { get; set; }      
        public string ExporterId { get; set; }
        public string ExporterName { get; set; }

        #region next schedule
        public string DoctorComment { get;  set; }
        /// <summary>
        /// Nullable, so 0 and not set are distinct. ReExaminationDate is stored separately, and
        /// nothing here derives one from the other.
        /// </summary>
        public int? VisitAgainAfter { get;  set; }
        public DateTime? ReExaminationDate { get;  set; }
        #endregion

        #region Giao thuốc
        public string RecipientName { get; set; }
        public string RecipientPhoneNo { get; set; }
        public string RecipientAddress { get;  set; }
        public string RecipientTimePlan { get;  set; }
        public string RecipientNote { get;  set; }
        #endregion
        public PrescriptionPaymentMethod? PaymentMethod { get; set; }


        /// <summary>
        /// These are not nullable, so a value never assigned reads as DateTime.MinValue rather than
        /// null; this applies to ApprovedDate as well.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public DateTime ApprovedDate { get; set; }
        public string PatientId { get; set; }
        public string SubmittedById { get; set; }
        public string SubmittedBy { get; set; }
        public string DenialCause { get; set; }
        public string Message { get; set; }

        #region examination
        public string CurrentIllness { get; set; }
        public string Conclusion { get; set; }
        public string ExaminationValue { get; set; }
        public string Symptom { get; set; }
        public string Diag { get; set; }
        public string ICDCode { get; set; }
        public string ManagementMethod { get; set; }
        public string Examiner { get; set; }
        public string BloodPressure { get; set; }
        /// <summary>
        /// Height and Weight are strings here, unlike the float fields in PatientOtherInfoResponse,
        /// so any unit or formatting travels inside the text.
        /// </summary>
        public string Height { get; set; }
        public string Weight { get; set; }
        public DateTime? LabSampleCollectedDate { get; set; }
        public int? DaysOffWorkRequested { get; set; }
        #endregion

        #region content and printing
        public string DosageDescription { get; set; }
        public string PrescriptionContent { get; set; }
        public string PrescriptionPrintData { get; set; }
        public string PrescriptionTemplateCode { get; set; }
        /// <summary>
        /// PrescriptionType and Type are both plain ints, set independently; no mapping between
        /// them appears here.
        /// </summary>
        public int PrescriptionType { get; set; }
        public int Type { get; set; }
        public string Unit { get; set; }
        public string Action { get; set; }
        /// <summary>
        /// Separate from the Status enum, and nothing here keeps the two in step.
        /// </summary>
        public string StatusString { get; set; }
        public bool IsEMR { get; set; }
        public string IntendedForId { get; set; }
        public string PatientName { get; set; }
        /// <summary>
        /// From the current practice; null and false when there is none.
        /// </summary>
        public string ConfirmationPrinterUri { get; set; }
        public bool PromptPrintPrescription { get; set; }
        public bool DoNotPrintConfirmation { get; set; }
        #endregion
        /// <summary>
        /// Leaves every member at its default: references and nullables null, ints 0, bools false
        /// and DateTimes DateTime.MinValue.
        /// </summary>
        public PrescriptionResponse() { }
    }

    /// <summary>
    /// One medication line in a prescription. It holds the request status, priority and
    /// DoNotPerform flag, the medication id with its descriptive fields, the requested and existing
    /// amounts, the requesting doctor and the authoring time.
    /// </summary>
    public class MedicationPrescriptionDetailResponse
    {
      public string Id { get; set; }
    
        /// <summary>
        /// Text thể hiện thông tin đặt thuốc
        /// </summary>
       public string Text { get; set; }
    
        /// <summary>
        /// Trạng thái có thể thực hiện
        /// </summary>
       public MedicationRequestStatus Status { get; set; }
    
        /// <summary>
        /// Mức ưu tiên
        /// </summary>
       public MedicationRequestPriority Priority { get; set; }
    
        /// <summary>
        /// Không thực hiện yêu cầu
        /// </summary>
       public bool DoNotPerform { get; set; }
    
        /// <summary>
        /// Thuốc
        /// </summary>
       public string MedicationId { get; set; }
       /// <summary>
       /// Carried as flat strings next to MedicationId; nothing here keeps them in step with the
       /// medication record.
       /// </summary>
       public string MedicationName { get; set; }
       public string MedicationCode { get; set; }
       public string ActiveIngredient { get; set; }
       public string Content { get; set; }
       public string UnitName { get; set; }
        /// <summary>
        /// Số lượng đặt thuốc
        /// </summary>
       public int Amount { get; set; }
    
    /// <summary>
        /// Số lượng thuốc tồn tại trong kê đơn
        /// </summary>
       public int ExistingAmount { get; set; }
    
        /// <summary>
        /// Người yêu cầu
        /// </summary>
       public string DoctorId { get; set; }
    
        /// <summary>
        /// Ngày ra y lệnh
        /// </summary>
       public DateTime AuthoredOn { get; set; }

        /// <summary>
        /// Order TT kê đơn
        /// </summary>
        public int Order { get; set; }
        /// <summary>
        /// PascalCase counterpart of isFunctionalFoods on MedicationResponse; it defaults to false.
        /// </summary>
        public bool IsFunctionalFoods { get; set; }
    }
}
