using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System;

namespace DoctorServer.Models
{
    public class PRMObject
    {
        /// <summary>
        /// Field này đại diện cho Id trong Mongo
        /// </summary>
        [BsonId]
        public ObjectId Id { get; set; }

        /// <summary>
        /// Chưa sử dụng field này, default nên null
        /// Đây là cấu hình để cho phép lưu các element của Json mà không khai báo trên client
        /// Ví dụ:
        /// class Muster
        /// {
        /// public string A {get; set;}
        /// [BsonExtraElements]
        /// public BsonDocument ExtraElements {get; set;}
        /// }
        ///
        /// GIả sử ta có chuỗi sau "{"A":"A", "X": "X", "Y":""Y"}"
        /// Khi lưu vào database thì object mapping vào Muster thì elemnet "X", "Y" được lưu vào {ExtraElements} như là tham số Kiểu Dynamic
        /// Muster.ExtraElements = { "X": "X", "Y" : "Y"}
        /// </summary>
        [BsonExtraElements]
        public BsonDocument ExtraElements { get; set; }

        /// <summary>
        /// Equality and hash use only Id. Instances with the same Id are equal whatever their other
        /// fields or concrete types are. Because Id is settable, changing it while the object is in
        /// a set or dictionary makes the entry unreachable.
        /// </summary>
        public override bool Equals(object obj)
        {
            PRMObject item = obj as PRMObject;
            if (item != null)
            {
                return this.Id.Equals(item.Id);
            }
            return false;
        }
        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }
    }
    /// <summary>
    /// Status and Category are free strings, so no enum check applies.
    /// </summary>
    public class Procedure : MongoObject
    {
        public string Text { get; set; }
        public string Status { get; set; }
        public string StatusReason { get; set; }
        public string Category { get; set; }
        public string Code { get; set; }
        public ObjectId UserId { get; set; }
        public ObjectId VisitId { get; set; }
        public string Performer { get; set; }
        public DateTime? PerformedDatetime { get; set; }
    }
}
