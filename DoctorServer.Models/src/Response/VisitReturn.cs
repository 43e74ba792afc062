using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    /// <summary>
    /// Full visit detail: patient, care team, attachments, diagnoses, vitals, classification and
    /// end of treatment.
    /// </summary>
    [Serializable]
    public class VisitReturn
    {
        public int Stt { get; set; }
        public int Sttsearchresult { get; set; }
        public string Id { get; set; }
        public string PatientId { get; set; }
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public string DoctorId { get; set; }
        public string DoctorName { get; set; }
        public string CreatorId { get; set; }
        public string PatientName { get; set; }
        public string CMND { get; set; }
        /// <summary>
        /// PatientSex (int) and Sex (enum) are set separately; nothing here keeps them in step.
        /// </summary>
        public int PatientSex { get; set; }
        public Sex Sex { get; set; }
        public string GenderText { get; set; }
        public string PatientSexText { get; set; }
        public string PatientCode { get; set; }
        /// <summary>
        /// An int that stays 0 when not set.
        /// </summary>
        public int YOB { get; set; }
        /// <summary>
        /// Nullable; DOBString is set apart and is not derived here.
        /// </summary>
        public DateTime? DOB { get; set; }
        public string DOBString { get; set; }
        public string PhoneNo { get; set; }
        public string Address { get; set; }
        public string DistrictName { get; set; }
        public string WardName { get; set; }
        public string ROS { get; set; }
        public int VisitType { get; set; }
        public string VisitTypeText { get; set; }
        public string VisitReason { get; set; }
        public DateTime? DateOfDiagnosis { get; set; }
        public DateTime? DateOfSymptom { get; set; }
        /// <summary>
        /// Care team fields come in pairs of id and name; each pair is set by the caller.
        /// </summary>
        public string DoctorInCareDoct { get; set; }
        public string NursingInCare { get; set; }
        public string DoctorInCareDoctName { get; set; }
        public string NursingInCareName { get; set; }
        public string Pharmacist { get; set; }
        public string PharmacistName { get; set; }
        public string Psychiatrist { get; set; }
        public string PsychiatristName { get; set; }
        public string Coordinator { get; set; }
        public string CoordinatorName { get; set; }
        public string Volunteer { get; set; }
        public string VolunteerName { get; set; }
        public string PresenterDoctorName { get; set; }
        public string BHYTCode { get; set; }
        /// <summary>
        /// ValidDate and ExpireDate are nullable; null means no date set.
        /// </summary>
        public DateTime? ValidDate { get; set; }
        public DateTime? ExpireDate { get; set; }
        public DateTime VisitDate { get; set; }
        public string VisitDateString { get; set; }
        /// <summary>
        /// Non-nullable, so an unset end date reads DateTime.MinValue.
        /// </summary>
        public DateTime VisitEndDate { get; set; }
        public string ClinicalInfomation { get; set; }
        public string DiseasesString { get; set; }
        /// <summary>
        /// Lists have no initializer and stay null unless filled.
        /// </summary>
        public List<VisitImageReturn> Images { get; set; }
        public List<VisitPdfReturn> PdfDocuments { get; set; }
        public List<VisitDocumentReturn> Documents { get; set; }
        public List<DiseaseReturn> Diseases { get; set; }
        public string DiseaseTexts { get; set; }
        public int Status { get; set; }
        public string StatusText { get; set; }
        public int Yearold { get; set; }
        public string ImageUrl { get; set; }
        public string Province { get; set; }
        public string Color { get; set; }
        public string ShortName { get; set; }
        public string Email { get; set; }
        public int UserRole { get; set; }
        public int SOSRange { get; set; }
        public string Avatar { get; set; }
        public string Conclusion { get; set; } // summary QC
        /// <summary>
        /// Stays 0 unless filled from a search result.
        /// </summary>
        public double TextScore { get; set; } // text score for search
        public List<string> Tags { get; set; }
        public string VisitId { get; set; }
        public string RecordCreatedDate { get; set; }
        /// <summary>
        /// Null unless vital signs are filled.
        /// </summary>
        public List<ObservationReturn> lstVitalSigns { get; set; }
        public bool? UserReported { get; set; }
        public bool? IsEndTreatmented { get; set; } // Kết thúc điều trị
        /// <summary>
        /// Non-nullable with default 0, so an unset value reads as the first code in the list.
        /// </summary>
        public int TypeEndTreatmented { get; set; } // 0: Khỏi bệnh, 1: Nhập viện, 2: Chuyển tuyến, 3: Tử vong, 4: Tự ý bỏ điều trị
        public DateTime? DateEndTreatmented { get; set; }
        public string ExaminedByDoctorId { get; set; } // Id Bác sĩ khám
        public string ExaminedByDoctorName { get; set; } // Tên bs khám
        /// <summary>
        /// Defaults to false; null appears only when set explicitly.
        /// </summary>
        public bool? ExaminedStatus { get; set; } = false; // Trạng thái bệnh nhân đã khám hay chưa
        public string RoomId { get; set; } // Id Phòng khám
        public string RoomName { get; set; } // Tên phòng khám
        public bool IsReceived { get; set; } // Nếu = true thì bệnh nhân đã đến
        /// <summary>
        /// Defaults to 0 rather than null.
        /// </summary>
        public int? TotalNewPrescription { get; set; } = 0; // Đơn thuốc chưa trả
        public string RefVisitId { get; set; } // Visit liên quan
        public string PatientDiseases { get; set; } // Chuẩn đoán ban đầu - TIền sử bệnh (NewClinic)
        public int DayOfTreatment { get; set; } // Số ngày điều trị
        public int? Vaccinated { get; set; } // Tình trạng tiêm chủng
        public string CovidNumber { get; set; } // Số Covid 19
        public List<OTValue> OTValues { get; set; }
        public string TestSampleId { get; set; } // Id bộ xét nghiệm
        public bool IsMappedHis { get; set; } // Phiếu khám đã được đồng bộ sang HIS
        public string DiagnoseInit { get; set; } // Chuẩn Đoán ban đầu
        public string Advice { get; set; } // Lời dặn
        /// <summary>
        /// Nullable; null when no next appointment is set.
        /// </summary>
        public DateTime? NextAppointmentDate { get; set; } // Ngày hẹn lần sau
        public string SubClinicalConclusion { get; set; } // Kết luận cận lâm sàng
        public string MedicalHistory { get; set; }
        public string Code { get; set; } // Số phiếu khám
        public string HealthClassification { get; set; } // Phân loại sức khỏe
        public string PhysicalClassification { get; set; } // Phân loại thể trạng
        public string OtherClassification { get; set; } // Phân loại khác
        public string BloodPressure { get; set; } // HA (Trong Vital sign)
        /// <summary>
        /// A decimal that stays 0 when no vital signs are filled.
        /// </summary>
        public decimal BMI { get; set; } // BMI (Trong Vital sign)
        public string KetLuanTaiTrai { get; set; } // Kết luận khám tai mũi họng bên trái
        public string KetLuanTaiPhai { get; set; } // Kết luận khám tai mũi họng bên phải
        public string ChanDoanThinhLuc { get; set; } // Chuẩn đoán thính lực
    }
}
