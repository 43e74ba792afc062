/*
 * Captures a first record for a received COVID-19 patient, keyed by ReceivingPatientCovid19Id.
 * Every property is nullable, so a value the caller leaves out stays null rather than becoming
 * false or 0. The yes/no items are bool? and the others are int? or double?. TrieuChungNang and
 * MongMuon are string lists, and TrieuChungKhac is free text.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class FirstRecordCovid19Request
    {
        public string ReceivingPatientCovid19Id { get; set; }
        public double? NhietDo { get; set; }
        public bool? BungKhoChiu { get; set; }
        public bool? Sot { get; set; }
        public bool? OiMua { get; set; }
        public bool? TieuChay { get; set; }
        public int? Ho { get; set; }
        public int? MatMuiMatVi { get; set; }
        public bool? DauHong { get; set; }
        public int? DauDau { get; set; }
        public int? KhoTho { get; set; }
        public int? ChongMat { get; set; }
        public bool? CoBapDauNhuc { get; set; }
        public bool? MatDoNguaMat { get; set; }
        public List<string> TrieuChungNang { get; set; }
        public int? SpO2 { get; set; }
        public bool? KhoThoKhiVanDong { get; set; }
        public bool? ThoNhanhThoGapHutHoi { get; set; }
        public List<string> MongMuon { get; set; }
        public string TrieuChungKhac { get; set; }
    }
}
