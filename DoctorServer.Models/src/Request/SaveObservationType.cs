using DoctorServer.Models.Utility;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class SaveObservationTypeRequest
    {
        public string Id { get; set; }
        /// <summary>
        /// A list, so one observation type can be tied to several groups.
        /// </summary>
        public List<string> GroupIds { get; set; }
        public string OTCode { get; set; }
        public string Unit { get; set; }
        public string Name { get; set; }
        public bool IsDisabled { get; set; }
        public ObservationCategory Category { get; set; }       //0: Build-In; 1: Lam Sang; 2: Can Lam Sang; 3: Thong Tin Chung
        public string Description { get; set; }
        public int DataType { get; set; }        // 0: string; 1 : integer ; 2: decimal; 3: Datetime; 4: Yes/No; 5: Select field
        public List<ControlSource> Datasource { get; set; }  // Loại danh mục: 1-Địa danh, 2-Bệnh viện, 3-Chuẩn đoán, 4-Thuốc, 5-Liều dùng, 6-Neu, 7-Tình trạng kết nối
        public int PrivacyUse { get; set; } //chỉ số bí mật 1-Bí mật 0-Không
        /// <summary>
        /// Both bounds are nullable, so either bound may be absent.
        /// </summary>
        public decimal? ValidMinValue { get; set; }
        public decimal? ValidMaxValue { get; set; }
        public List<ListRange> ListRange { get; set; }
        public List<CodeOtherSystem> ListCodeMapSystem { get; set; }
        /// <summary>
        /// Nullable, so an absent order stays distinct from 0.
        /// </summary>
        public int? OrderNo { get; set; }
    }

    /// <summary>
    /// Age, gender and current-time criteria each pair with an Enable flag. The bounds and
    /// NormalValue are nullable.
    /// </summary>
    public class ListRange
    {
        public string Id { get; set; }
        public bool EnableAge { get; set; }
        public bool EnableGender { get; set; }
        public bool EnableCurrTime { get; set; }
        public string GenderCode { get; set; }
        public string CurrTimeCode { get; set; }
        public List<string> RangeTypes { get; set; }
        public decimal? MinValue { get; set; }
        public decimal? MaxValue { get; set; }
        /// <summary>
        /// MinAge and MaxAge are decimal?, so fractional ages can be stored.
        /// </summary>
        public decimal? MinAge { get; set; }
        public decimal? MaxAge { get; set; }
        /// <summary>
        /// A nullable bool, so it can be left unset, distinct from false.
        /// </summary>
        public bool? NormalValue { get; set; }
        public string NormalString { get; set; }
        public string Text { get; set; }
    }

}
