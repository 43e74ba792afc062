using DoctorServer.Models.Utility;
using MongoDB.Bson;
using System;

namespace DoctorServer.Models
{
    /// <summary>
    /// Chi tiết các cận lâm sàng được bệnh nhân TestRequire
    /// </summary>
    public class SubClinicalVisit : MongoObject
    {

        /// <summary>
        /// Mã của CLSs
        /// </summary>
        public ObjectId SubClinicalOrderId { get; set; }

        /// <summary>
        /// Nullable, so a visit item can be stored without a type.
        /// </summary>
        public SubClinicalType? Type { get; set; }
        /// <summary>
        /// Tên CLS
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Id của bác sỹ chỉ định
        /// </summary>
        public ObjectId DoctorId { get; set; }

        /// <summary>
        /// Name copied beside DoctorId; set both together.
        /// </summary>
        public string CreatorName { get; set; }

        /// <summary>
        /// Id ca khám
        /// </summary>
        public ObjectId VisitId { get; set; }
        /// <summary>
        /// Tên viết tắt dịch vụ hệ thống tham chiếu
        /// </summary>
        public string ReferenceSystem { get; set; }

        /// <summary>
        /// Id cận lâm sàng phía hệ thống tham chiếu
        /// </summary>
        public string ReferenceID { get; set; }
        /// <summary>
        /// Có xoá không
        /// </summary>
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Số lượng
        /// </summary>
        public int Amount { get; set; }
        /// <summary>
        /// Đơn giá
        /// </summary>
        public long? Price { get; set; }
        /// <summary>
        /// Mã giảm giá
        /// </summary>
        public long? Discount { get; set; }
        /// <summary>
        /// Số tiền giảm
        /// </summary>
        public long? DiscountAmount { get; set; }
        /// <summary>
        /// Giảm theo %
        /// </summary>
        public int? DiscountPercent { get; set; }

        public string ExecutionPlace { get; set; }

        /// <summary>
        /// Starts true on every new instance, so only items that are not mapped need it set to
        /// false.
        /// </summary>
        public bool IsMap { get; set; } = true;

        /// <summary>
        /// Nullable; null means no sync status has been set.
        /// </summary>
        public SubClinicalVisitSync? SyncStatus { get; set; }
        public SubClinicalVisitUtility? CreateTime { get; set; }

        /// <summary>
        /// Status and OldStatus are free strings with no fixed set of values here.
        /// </summary>
        public string Status { get; set; }
        public string OldStatus { get; set; }

        /// <summary>
        /// A missing field keeps the initial false, but an explicit stored null reads back as null,
        /// so check for both.
        /// </summary>
        public bool? Push2Pacs { get; set; } = false;

        /// <summary>
        /// Nullable; null means no number has been assigned.
        /// </summary>
        public int? NumberOrder { get; set; }
    }
}
