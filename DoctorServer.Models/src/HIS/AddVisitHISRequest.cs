/*
 * Describes a visit to add: patient identity, insurance dates, schedule, status and linked visit
 * ids, plus the service lines in ListInvoice. These are plain settable properties with no
 * validation or defaults, so ListInvoice is null unless the sender supplies it.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.HIS
{
    public class AddVisitHISRequest
    {
        public string Id { get; set; }
        public string PatientId { get; set; }
        public string DoctorId { get; set; }
        public string CreatorId { get; set; }
        public string PatientName { get; set; }
        public string CMND { get; set; }
        public int PatientSex { get; set; }
        public string PatientCode { get; set; }
        public int YOB { get; set; }
        /// <summary>
        /// Birth data arrives three ways: YOB as an int (0 when absent), DOB as a nullable DateTime
        /// and DOBString as text; nothing here keeps them in agreement.
        /// </summary>
        public DateTime? DOB { get; set; }
        public string DOBString { get; set; }
        public string PhoneNo { get; set; }
        public string Address { get; set; }
        public string Avatar { get; set; }
        public int VisitType { get; set; }
        public string VisitReason { get; set; }
        public string BHYTCode { get; set; }
        public DateTime? ValidDate { get; set; }
        public DateTime? ExpireDate { get; set; }
        /// <summary>
        /// VisitDate and VisitEndDate are non-nullable, so an omitted value becomes
        /// DateTime.MinValue, unlike the nullable ValidDate and ExpireDate.
        /// </summary>
        public DateTime VisitDate { get; set; }
        public DateTime VisitEndDate { get; set; }
        public string ClinicalInfomation { get; set; }
        public int Status { get; set; }
        public string Color { get; set; }
        public string ShortName { get; set; }
        public string Email { get; set; }
        public string Conclusion { get; set; }
        public string VisitId { get; set; }
        public string RoomId { get; set; }
        public string RefVisitId { get; set; }
        public List<SubclinicalInfoRequest> ListInvoice { get; set; }
    }
    /// <summary>
    /// One service line: Fee is a decimal, DiscountAmount a nullable double, and DiscountPercent
    /// and StatusService nullable ints, so an absent value stays distinct from zero.
    /// </summary>
    public class SubclinicalInfoRequest
    {
        public string ServiceCodePmr { get; set; }
        public string SubClinicalVisitId { get; set; }
        public decimal Fee { get; set; }
        public string ExcutionPlace { get; set; }
        public string SupporterPmrId { get; set; }
        public string PerformerDoctorPmrId { get; set; }
        public double? DiscountAmount { get; set; }
        public int? DiscountPercent { get; set; }
        public string UserOnlinePmrId { get; set; }
        public int? StatusService { get; set; }
        public string StatusCode { get; set; }

    }
}
