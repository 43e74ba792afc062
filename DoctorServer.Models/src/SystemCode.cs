using MongoDB.Bson;

namespace DoctorServer.Models
{
    /// <summary>
    /// Đặt tên mã hệ thống tham chiếu
    /// </summary>
    public class SystemCode : MongoObject
    {
        /// <summary>
        /// Đặt tên mã hệ thống tham chiếu
        /// </summary>
        public string SysName { get; set; }
        /// <summary>
        /// Code for the reference system, kept beside SysName.
        /// </summary>
        public string SysCode { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Deletion is a flag; the document stays stored.
        /// </summary>
        public bool IsDeleted { get; set; }
    }
}
