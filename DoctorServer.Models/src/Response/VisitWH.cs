/*
 * Flat snapshot of a Visit with its ids converted to strings.
 */
using System;
using DoctorServer.Models.Utility;

namespace DoctorServer.Models.Response
{
    public class VisitWH
    {
        /// <summary>
        /// Leaves every property at its default: null strings, false, DateTime.MinValue and the
        /// zero value of each enum.
        /// </summary>
        public VisitWH()
        {

        }
        /// <summary>
        /// visit must not be null. PatientId, CreatorId, DoctorId, GroupId and Id go through
        /// ToString, and the other fields are copied as they are. PatientSex lands in PatientGender
        /// and Status in VisitStatus.
        /// </summary>
        public VisitWH(Visit visit)
        {
            PatientId = visit.PatientId.ToString();
            CreatorId = visit.CreatorId.ToString();
            DoctorId = visit.DoctorId.ToString();
            GroupId = visit.GroupId.ToString();
            PatientCode = visit.PatientCode;
            PatientGender = visit.PatientSex;
            PatientName = visit.PatientName;
            VisitDate = visit.VisitDate;
            VisitId = visit.Id.ToString();
            VisitReason = visit.VisitReason;
            VisitStatus = visit.Status;
            IsReceived = visit.IsReceived;
            RefVisitId = visit.RefVisitId;
        }
        public string PatientId { get; set; }
        public string GroupId { get; set; }
        public string DoctorId { get; set; }
        public string CreatorId { get; set; }
        public string PatientName { get; set; }
        public string PatientCode { get; set; }
        public Sex PatientGender { get; set; }
        public DateTime VisitDate { get; set; } //ngày vào viện
        public string VisitId { get; set; }
        public string VisitReason { get; set; }
        public VisitStatus VisitStatus { get; set; } //Trạng thái
        public bool IsReceived { get; set; }
        public string RefVisitId { get; set; } // visit được tạo từ visit cũ.
    }
}
