using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
    /// <summary>
    /// Thông tin chung, cấu hình trìn khám/hồ sơ
    /// </summary>
    public class CommonInfo : MongoObject
    {
        /// <summary>
        /// Idx is a string. CommonInfoEmbeded has a matching Idx field.
        /// </summary>
        public string Idx { get; set; }
        
        /// <summary>
        /// Tên cấu hình
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Tên hiển thị
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Nguồn
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Mô tả
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Là xóa
        /// </summary>
        public bool IsDelete { get; set; }

        /// <summary>
        /// Trường mặc định
        /// </summary>
        public string DefaultField { get; set; }

        /// <summary>
        /// Kiểu dữ liệu
        /// </summary>
        public DataType? DataType { get; set; }

        /// <summary>
        /// YIndex also exists on CommonInfoEmbeded, so keep both in step when one is copied into
        /// the other.
        /// </summary>
        public int YIndex { get; set; }
        
        /// <summary>
        /// DataSource uses the same ControlSource list type as CommonInfoEmbeded.
        /// </summary>
        public System.Collections.Generic.List<ControlSource> DataSource { get; set; }

    }
}
