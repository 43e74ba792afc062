using System;

namespace DoctorServer.Models.Response
{
    /// <summary>
    /// This is a standalone report model rather than a subclass of VisitReturn, so every patient
    /// and visit field is declared here.
    /// </summary>
    [Serializable]
    public class VisitReturnForMedicalReport
    {
        public string MedicationsUsed { get; set; } // Thuốc đã sử dụng
        public string Examination { get; set; } // Khám
        public string Treatments { get; set; } // Xử trí
        public string CurrentCondition { get; set; } // Tình trạng hiện tại
        public string NextTreatmentPlan { get; set; } // Hướng xử trí tiếp theo
        public string VitalSign { get; set; } // TEMP (Dấu hiệu sinh tồn tạo từ EFORM_RESPIRATORY)
        public string PatientId { get; set; } // ID bệnh nhân
        public string DoctorName { get; set; } // Bác sĩ điều trị
        public string PatientName { get; set; } // Họ tên
        /// <summary>
        /// DOB is not nullable and reads as DateTime.MinValue when unset; PatientDOB below is the
        /// nullable form and stays null instead.
        /// </summary>
        public DateTime DOB { get; set; } // Ngày sinh
        public string PatientCode { get; set; } // Mã BN
        public string TestSampleId { get; set; } // Mã PID
        public string PhoneNo { get; set; } // Điện thoại
        public string Address { get; set; } //Địa chỉ
        public int PatientAge { get; set; }
        public DateTime? PatientDOB { get; set; }
        public int PatientSex { get; set; }
        public DateTime VisitDate { get; set; } //Ngày vào viện
        public string VisitId { get; set; } // ID lần khám
        /// <summary>
        /// VisitEndDate is not nullable, so an unset end date reads as DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime VisitEndDate { get; set; } //Ngày ra viện
        public string ClinicalInfomation { get; set; } // Chẩn đoán ra viện
        public string Conclusion { get; set; } // Kết luận ra viện trong QLNB
        public DateTime? NextAppointmentDate { get; set; } //Ngày hẹn tái khám
        public string PrescriptionId { get; set; }
    }
}
