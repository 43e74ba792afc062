/*
 * Gives a compact view of a subclinical order on a visit. It holds the order's reference in an
 * outside system, pricing, sync and creation state, current and previous status, and the ROS
 * category it belongs to.
 */
using DoctorServer.Models.Utility;
using System;

namespace DoctorServer.Models.Response
{
    public class SubClinicalVisitSmallReturn
    {
        public string SubClinicalOrderId { get; set; }
        public SubClinicalType? Type { get; set; }
        public string Name { get; set; }
        public string DoctorId { get; set; }
        public string CreatorName { get; set; }
        public string VisitId { get; set; }
        public string ReferenceSystem { get; set; }
        public string ReferenceID { get; set; }
        public bool IsDeleted { get; set; }
        public int Amount { get; set; }
        public long? Price { get; set; }
        public long? Discount { get; set; }
        public long? DiscountAmount { get; set; }
        public int? DiscountPercent { get; set; }
        public string ExecutionPlace { get; set; } //Nơi thực hiện cận lâm sàng
        /// <summary>
        /// Starts true, and only an explicit false changes it.
        /// </summary>
        public bool IsMap { get; set; } = true;

        /// <summary>
        /// SyncStatus and CreateTime are nullable value types, so null means the value is not set.
        /// </summary>
        public SubClinicalVisitSync? SyncStatus { get; set; }
        public SubClinicalVisitUtility? CreateTime { get; set; }
        public string Status { get; set; }
        public string OldStatus { get; set; }
        public RosCategorySmallReturn Category { get; set; }
    }

    public class RosCategorySmallReturn
    {
        public string CateId { get; set; }
        public string CateName { get; set; }
        /// <summary>
        /// CateOrder is nullable, so a category without an order value carries null.
        /// </summary>
        public int? CateOrder { get; set; }
    }
}
