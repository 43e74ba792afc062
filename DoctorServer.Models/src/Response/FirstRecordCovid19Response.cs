/*
 * Holds a patient's first symptom record with nullable values, so null means a field was not
 * answered. Yes/no symptoms are bool?, others such as Ho, KhoTho and SpO2 are int?, NhietDo is
 * double?, and TrieuChungNang and MongMuon each hold several strings.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class FirstRecordCovid19Response
    {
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
