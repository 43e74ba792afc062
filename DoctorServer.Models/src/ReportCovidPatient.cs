/*
 * Flat report row for one patient visit. It holds visit, patient and group ids, contact data,
 * clinical info and a conclusion, then one field per symptom question. Every symptom answer is a
 * string except NhietDo, which is a float; SpO2 is also kept as a string.
 */
using MongoDB.Bson;
using System;

namespace DoctorServer.Models
{
    public class ReportCovidPatient : MongoObject
    {
        public ObjectId VisitId { get; set; }
        public ObjectId PatientId { get; set; }
        public ObjectId GroupId { get; set; }
        public string FullName { get; set; }
        /// <summary>
        /// DOB is nullable but VisitDate is not, so an unset visit date reads as DateTime.MinValue.
        /// </summary>
        public DateTime? DOB { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public string ClinicalInfo { get; set; }
        public string Conclusion { get; set; }
        public DateTime VisitDate { get; set; }
        public float NhietDo { get; set; }
        public string Sot { get; set; }
        public string DauHong { get; set; }
        public string KhoThoKhiVanDong { get; set; }
        public string KhoTho { get; set; }
        public string TieuChay { get; set; }
        public string OiMua { get; set; }
        public string BungKhoChiu { get; set; }
        public string DauCoDauDau { get; set; }
        public string ThoNhanhThoGap { get; set; }
        public string ViemKetMac { get; set; }
        public string DauDau { get; set; }
        public string MatMuiVi { get; set; }
        public string ChongMat { get; set; }
        public string Ho { get; set; }
        public string SpO2 { get; set; }
        public string MongMuon { get; set; }
        public string TrieuChungNang { get; set; }
        public string TrieuChungKhac { get; set; }
        
    }
}
