using System;

namespace DoctorServer.Models.Response
{
    /// <summary>
    /// Like the medical report model, this repeats the patient fields instead of inheriting them
    /// from VisitReturn.
    /// </summary>
    [Serializable]
    public class VisitReturnForPrescription
    {
        public string PatientId { get; set; } // ID bệnh nhân
        public string PatientName { get; set; } // Họ tên
        /// <summary>
        /// DOB reads as DateTime.MinValue when unset, while PatientDOB stays null.
        /// </summary>
        public DateTime DOB { get; set; } // Ngày sinh
        public string PatientCode { get; set; } // Mã BN
        public string TestSampleId { get; set; } // Mã PID
        public string PhoneNo { get; set; } // Điện thoại
        public string Address { get; set; } //Địa chỉ
        public int PatientAge { get; set; }
        public DateTime? PatientDOB { get; set; }
        public int PatientSex { get; set; }
        public DateTime VisitDate { get; set; } //Ngày lần khám
        public string Conclusion { get; set; } // Kết luận trong Prescription
        public string VisitId { get; set; } // ID lần khám
        public PrescriptionResponse Prescription { get; set; }
    }
}
