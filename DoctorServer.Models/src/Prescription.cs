/*
 * Prescription for a visit and patient. It records who created, submitted, approved, exported and
 * last updated it, and holds its medication lines as an embedded list of
 * MedicationPrescriptionDetailRequest. It also carries examination findings, delivery details for
 * the recipient, and content and print data.
 */
using MongoDB.Bson;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models
{
    public class Prescription : MongoObject
    {
        public string Title { get; set; }
        //main
        public string PDFPath { get; set; }
        public string ShareToken { get; set; } // token for sharing
        //Status
        public PrescriptionStatus Status { get; set; }
        public ObjectId VisitId { get; set; }
        public ObjectId PatientId { get; set; }
        //creator
        public ObjectId CreatorId { get; set; }
        public string CreatorName { get; set; }
        public string CreatorRole { get; set; }
        //Approver
        public ObjectId ApproverId { get; set; }
        public string ApproverName { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so a prescription that was never approved still holds
        /// DateTime.MinValue rather than null. It has no Local kind option, so the driver reads it
        /// back as UTC.
        /// </summary>
        public DateTime ApprovedDate { get; set; }
        //Exporter
        public ObjectId ExporterId { get; set; }
        public string ExporterName { get; set; }
        public string ExportCode { get; set; }
        //common key
        public List<MedicationPrescriptionDetailRequest> MedicationRequests { get; set; }
        
        //Update for request
        public ObjectId UpdatorId { get; set; }
        public string UpdatorName { get; set; }
        public string DoctorComment { get; set; }
        /// <summary>
        /// VisitAgainAfter and ReExaminationDate are stored independently; nothing in this class
        /// derives one from the other.
        /// </summary>
        public int? VisitAgainAfter { get; set; } // so ngay tai kham
        public DateTime? ReExaminationDate { get; set; } // ngay tai kham
        public string RecipientName { get; set; } // Ten người nhận 
        public string RecipientPhoneNo { get; set; } // so dien thoai nguoi nhan
        public string RecipientAddress { get; set; } // dia chi nguoi nhan
        public string RecipientTimePlan { get; set; } // thoi gian du kien
        public string RecipientNote { get; set; } // ghi chu
        /// <summary>
        /// Nullable, so a prescription without a chosen payment method stores no value.
        /// </summary>
        public PrescriptionPaymentMethod? PaymentMethod { get; set; }
        public string ApproverMessage { get; set; } // Nhắn cho bệnh nhân khi duyệt
        /// <summary>
        /// A plain bool here, unlike the nullable IsDeleted on Patient.
        /// </summary>
        public bool IsDeleted { get; set; }
        public PrescriptionStatus OldStatus { get; set; }
        //Submitter, when sent for approval
        public ObjectId SubmittedById { get; set; }
        public string SubmittedBy { get; set; }
        public string DeniedReason { get; set; } // ly do tu choi
        //Examination
        public string CurrentIllness { get; set; }
        public string Conclusion { get; set; }
        public string ExaminationValue { get; set; }
        public string Symptom { get; set; }
        public string Diag { get; set; }
        public string ICDCode { get; set; }
        public string ICD10Code { get; set; }
        public string ICDName { get; set; }
        public string ICDSubCode { get; set; }
        public string ManagementMethod { get; set; }
        public string Examiner { get; set; }
        public string BloodPressure { get; set; }
        /// <summary>
        /// Height and Weight are strings here, so any text is accepted, unlike the float fields in
        /// PatientInfo and ReceivingPatientCovid19.
        /// </summary>
        public string Height { get; set; }
        public string Weight { get; set; }
        /// <summary>
        /// These nullable dates carry no Local kind option, so the driver returns them as UTC.
        /// </summary>
        public DateTime? LabSampleCollectedDate { get; set; }
        public int? DaysOffWorkRequested { get; set; }
        public string ReExaminationNote { get; set; } // ghi chu tai kham
        //Content and printing
        public string GeneralInfo { get; set; }
        public string DosageDescription { get; set; }
        public string PrescriptionContent { get; set; }
        public string PrescriptionPrintData { get; set; }
        public string PrescriptionTemplateCode { get; set; }
        public int PrescriptionType { get; set; }
        public int Type { get; set; } // kieu in, copied to PrescriptionSample.PrintType
        public string MedicationGroup { get; set; }
        public string Unit { get; set; }
        public string Action { get; set; }
        public string StatusString { get; set; }
        public bool IsEMR { get; set; }
        public ObjectId IntendedForId { get; set; }
        public string PatientName { get; set; }

    }
}
