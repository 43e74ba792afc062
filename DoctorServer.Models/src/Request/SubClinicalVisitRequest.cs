/*
 * Request bodies for adding subclinical orders to a visit, updating a subclinical visit, applying
 * discounts to subclinical items or other services, removing records by id and reporting
 * laboratory results. The classes are independent of one another. Discounts appear in several of
 * them as a long? amount and an int? percent, so either one can be omitted.
 */
using DoctorServer.Models.Response;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable()]
    public class SubClinicalVisitRequest
    {
        [Required(ErrorMessage = "VisitId không được để trống")]
        public string VisitId { get; set; }

        /// <summary>
        /// Required rejects only a null list, and an empty list passes.
        /// </summary>
        [Required(ErrorMessage = "SubClinincalOrderId không được để trống")]
        public List<SubClinicalVisitItem> SubClinicalOrders { get; set; }

        /// <summary>
        /// Non-nullable, so an omitted Type binds to the enum's default value.
        /// </summary>
        public SubClinicalType Type { get; set; }
    }

    public class SubClinicalVisitItem
    {
        public string SubClinicalOrderId { get; set; }
        public int Amount { get; set; }
        /// <summary>
        /// Price is long?, so a missing price stays null rather than becoming 0.
        /// </summary>
        public long? Price { get; set; }
        public string ExecutionPlace { get; set; }
    }

    public class UpdateSubClinicalVisitRequest
    {
        [Required]
        public string VisitId { get; set; }
        [Required]
        public string SubClinicalId { get; set; }
        [Required]
        public string Status { get; set; }
        public string ExecutionPlace { get; set; }
        /// <summary>
        /// With the Range attribute, Amount must lie from 0 to int.MaxValue: 0 passes and -1 fails.
        /// </summary>
        [Required]
        [Range(0, int.MaxValue, ErrorMessage = "Số lượng phải lớn hơn 0!")]
        public int Amount { get; set; }
        public long? Price { get; set; }
        /// <summary>
        /// Holds SubClinicalVisitResponse items, and Required rejects only null.
        /// </summary>
        [Required]
        public List<SubClinicalVisitResponse> SubclinicalVisits { get; set; }
    }

    public class UpdateListSubClinicalVisitDiscountRequest
    {
        [Required]
        public string VisitId { get; set; }
        
        [Required]
        public List<UpdateSubClinicalVisitDiscountRequest> DiscountRequests { get; set; }
    }

    public class UpdateOtherServiceDiscountRequest // giảm giá toa thuốc và phiếu siêu âm.
    { 
        [Required]
        public string VisitId { get; set; }
        [Required]
        public string RefVisitId { get; set; }
        /// <summary>
        /// Both DiscountAmount and DiscountPercent are optional, and this class sets no rule
        /// between them and no bound on the percent.
        /// </summary>
        public long? DiscountAmount { get; set; }
        public int? DiscountPercent { get; set; }
    }

    public class UpdateSubClinicalVisitDiscountRequest
    {
        [Required]
        public string VisitId { get; set; }
        [Required]
        public string SubClinicalVisitId { get; set; }
        public int Amount { get; set; }
        public long? Price { get; set; }
        public long? Discount { get; set; }
        public long? DiscountAmount { get; set; }
        public int? DiscountPercent { get; set; }
        public string ExcutionPlace { get; set; }
    }

    /// <summary>
    /// Carries no validation attributes, unlike UpdateSubClinicalVisitDiscountRequest.
    /// </summary>
    public class DiscountRequest
    {
        public string VisitId { get; set; }
        public string DoctorId { get; set; }
        public string SubClinicalVisitId { get; set; }
        public string SubClinicalOrderId { get; set; }
        public long? DiscountAmount { get; set; }
        public int? DiscountPercent { get; set; }
    }

    public class SubclinicalRemoveRequest
    {
        /// <summary>
        /// Required rejects a null list but lets an empty one through.
        /// </summary>
        [Required]
        public List<string> ids { get; set; }
    }

    public class LaboratoryResultReportRequest
    {
        public string VisitId { get; set; }
        public List<string> SubclinicalVisitIds { get; set; }
    }
}
