using MongoDB.Bson;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models
{
    /// <summary>
    /// Creator, approver, exporter and updator names are copied next to their ids, so renaming a
    /// user does not change them here.
    /// </summary>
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
        /// This is non-nullable, so an unapproved prescription still holds the DateTime default.
        /// Use Status to tell whether it was approved.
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
        public int? VisitAgainAfter { get; set; } // so ngay tai kham
        public DateTime? ReExaminationDate { get; set; } // ngay tai kham
        public string RecipientName { get; set; } // Ten người nhận 
        public string RecipientPhoneNo { get; set; } // so dien thoai nguoi nhan
        public string RecipientAddress { get; set; } // dia chi nguoi nhan
        public string RecipientTimePlan { get; set; } // thoi gian du kien
        public string RecipientNote { get; set; } // ghi chu
        /// <summary>
        /// Null means no payment method has been chosen.
        /// </summary>
        public PrescriptionPaymentMethod? PaymentMethod { get; set; }
        public string ApproverMessage { get; set; } // Nhắn cho bệnh nhân khi duyệt
        public bool IsDeleted { get; set; }
        /// <summary>
        /// This is kept separately from Status. Nothing here updates it when Status changes.
        /// </summary>
        public PrescriptionStatus OldStatus { get; set; }

    }
}
