/*
 * Two forms of one group order filter. The request form carries ids as strings and pages by Page
 * and PageSize. OrderFilterByGroupId holds MongoDB ObjectIds and pages by Skip and Take.
 */
using MongoDB.Bson;
using System;

namespace DoctorServer.Models.Request
{
    public class OrderFilterByGroupId
    {
        /// <summary>
        /// GroupId is a non-nullable ObjectId, so it always holds a value, while ExecutorId is
        /// nullable and can be absent.
        /// </summary>
        public ObjectId GroupId { get; set; }
        public MedicalOrderStatus? Status { get; set; }
        public OrderType? Type { get; set; }
        public ObjectId? ExecutorId { get; set; }
        public string Keyword { get; set; }
        public DateTime? ExecuteDate { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
    }

    public class OrderFilterByGroupIdRequest
    {
        public string GroupId { get; set; }
        public MedicalOrderStatus? Status { get; set; }
        public OrderType? Type { get; set; }
        public string ExecutorId { get; set; }
        public string Keyword { get; set; }
        public DateTime? ExecuteDate { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
    }
}
