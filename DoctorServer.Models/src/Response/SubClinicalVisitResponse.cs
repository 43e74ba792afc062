/*
 * Describes one subclinical order placed on a visit: who created it, the quantity, pricing and
 * discount, the status and whether it may be edited.
 */
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using System;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class SubClinicalVisitResponse
    {
        public string Id { get; set; }
        public string VisitId { get; set; }
        public string SubClinicalOrderId { get; set; }
        public string DoctorId { get; set; }
        public string CreatorName { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Name { get; set; }
        public string Des { get; set; }
        public SubClinicalType? Type { get; set; }
        public int Amount { get; set; }
        /// <summary>
        /// Price and the discount fields are nullable longs, so missing values stay null rather
        /// than zero; DiscountPercent is a separate nullable int.
        /// </summary>
        public long? Price { get; set; }
        public long? Discount { get; set; }
        public long? DiscountAmount { get; set; }
        public int? DiscountPercent { get; set; }
        public bool CanEdit { get; set; }
        public string Status { get; set; }
        public string StatusString { get; set; }
    }
}
