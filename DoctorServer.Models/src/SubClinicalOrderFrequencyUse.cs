using MongoDB.Bson;
using System;

namespace DoctorServer.Models
{
    /// <summary>
    /// Thống kê độ phổ biến của các loại cận lâm sàng được sự dụng bởi Facilitator, Coordinator, Volunteer
    /// </summary>
    public class SubClinicalOrderFrequencyUse: MongoObject
    {
        /// <summary>
        /// One usage counter per order.
        /// </summary>
        public ObjectId SubClinicalOrderId { get; set; }
        /// <summary>
        /// Nullable, like SubClinicalOrder.Type.
        /// </summary>
        public SubClinicalType? Type { get; set; }   
        /// <summary>
        /// An unset counter reads as 0.
        /// </summary>
        public int Count { get; set; }
    }
}
