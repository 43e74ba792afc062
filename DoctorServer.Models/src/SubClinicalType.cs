namespace DoctorServer.Models
{
    /// <summary>
    /// All is 0, so an unset type reads as All rather than as a specific kind. Procedure follows
    /// Other at 5.
    /// </summary>
    public enum SubClinicalType
    {
        /// <summary>
        /// Tất cả
        /// </summary>
        All = 0,
        /// <summary>
        /// Xét nghiệm
        /// </summary>
        XN = 1,
        /// <summary>
        /// Chẩn đoán hình ảnh
        /// </summary>
        CĐHA = 2,
        /// <summary>
        /// Giải phẫu bệnh
        /// </summary>
        GPB = 3,
        /// <summary>
        /// Khác
        /// </summary>
        Other = 4,
        /// <summary>
        /// Thủ thuật
        /// </summary>
        Procedure = 5
    }
}
