/*
 * Flat row that puts a visit into one record. It holds the patient's identity and contact details,
 * visit dates and reason, conclusion, room, names of the care staff, and many named observation
 * columns. Most values are strings, including Height, Weight, BMI and BloodPressure, so numeric
 * readings are held as text. VisitDate, DateOfDiagnosis and DateOfSymptom are nullable, so a
 * missing date stays null instead of becoming DateTime.MinValue. STT and YOB are ints and read as
 * 0 when not set.
 */
using DoctorServer.Models.Utility;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class VisitReturnExcel
    {
        public int STT { get; set; }
        public string PatientName { get; set; }
        public string UserReported { get; set; }
        public string PatientCode { get; set; }
        public string Code { get; set; }
        public string GenderText { get; set; }
        public string DobString { get; set; }
        public int YOB { get; set; }
        public string PhoneNo { get; set; }
        public string Address { get; set; }
        public string DayNo { get; set; }
        public DateTime? VisitDate { get; set; }
        public string VisitReason { get; set; }
        public string Conclusion { get; set; }
        public DateTime? DateOfDiagnosis { get; set; }
        public DateTime? DateOfSymptom { get; set; }
        public string RoomName { get; set; }
        public string TypeEndTreatmented { get; set; }
        public string TotalNewPrescription { get; set; }
        public string DoctorInCareDoctName { get; set; }
        public string ExaminedStatus { get; set; }
        
        public string CoordinatorName { get; set; }
        public string PharmacistName { get; set; }
        public string PsychiatristName { get; set; }
        public string NursingInCareName { get; set; }
        public string Height { get; set; }
        public string Weight { get; set; }
        public string BMI { get; set; }
        public string BloodPressure { get; set; }
        public string NHIETDO { get; set; }
        public string SPO2 { get; set; }
        public string SOT { get; set; }
        public string HO { get; set; }
        public string DAUHONG { get; set; }
        public string KHOTHO { get; set; }
        public string DAUCODAUDAU { get; set; }
        public string BUNGKHOCHIU { get; set; }
        public string OIMUA { get; set; }
        public string TIEUCHAY { get; set; }
        public string MATMUIVI { get; set; }
        public string DAUDAU { get; set; }
        public string VIEMKETMACMAT { get; set; }
        public string TCN { get; set; }
        public string KHOTHOKHIVANDONG { get; set; }
        public string THONHANHTHOGAP { get; set; }
        public string CHONGMAT { get; set; }
        public string TRIEUCHUNGKHAC { get; set; }
        public string MONGMUONKH { get; set; }
        public string THONGTINTHEM { get; set; }
        public string BINHAN { get; set; }
        public string TAMLYBATON { get; set; }
        public string TAMLYBATONKHAC { get; set; }
        public string COVIDRTPCR { get; set; }
        public string SARSCoV2Fasttest { get; set; }
        /// <summary>
        /// Holds extra values as OTValue entries next to the fixed columns. It has no initializer,
        /// so it stays null unless assigned.
        /// </summary>
        public List<OTValue> OTValues { get; set; }
        public string HealthClassification { get; set; }
        public string PhysicalClassification { get; set; }
        public string OtherClassification { get; set; }
        public string KhuyenNghi { get; set; }
        public string KetLuanTaiTrai { get; set; }
        public string KetLuanTaiPhai { get; set; }
        public string ChanDoanThinhLuc { get; set; } 

        public string ChanDoanHoHap { get; set; }

    }
}
