/*
 * One export row for a patient record, mixing contact details, visit data and symptom fields.
 * Every symptom field except NhietDo is a string, so the bool? and int? values of the same-named
 * fields in FirstRecordCovid19Response must be turned into text before they go in here.
 */
namespace DoctorServer.Models.Response
{
    public class ExportCovidPatient
    {
        /// <summary>
        /// STT stays 0 unless the exporter numbers the row.
        /// </summary>
        public int STT { get; set; } = 0;
        public string FullName { get; set; }
        public string DOB { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public string ClinicalInfo { get; set; }
        public string Conclusion { get; set; }
        public string VisitDate { get; set; }
        /// <summary>
        /// NhietDo is a non-nullable float, so a missing reading shows as 0 rather than blank.
        /// </summary>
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
