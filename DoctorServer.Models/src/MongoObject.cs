using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System;

namespace DoctorServer.Models
{
	public class MongoObject
	{
		/// <summary>
		/// Defaults to the moment the object is constructed. A stored document without this field
		/// therefore reads back with its load time.
		/// </summary>
		private DateTime _createdDate = DateTime.Now;
		private DateTime _modifiedDate = DateTime.MinValue;

		[BsonId]
		public ObjectId Id { get; set; }

		/// <summary>
		/// Fields unknown to the class are kept here, so they survive a load-and-save round trip.
		/// </summary>
		[BsonExtraElements]
		public BsonDocument ExtraElements { get; set; }

		/// <summary>
		/// Ngày tạo được trả về kiểu có timezone
		/// Lưu ý: khi lưu vào Mongo không lưu time zone
		/// </summary>
		[BsonDateTimeOptions(Kind = DateTimeKind.Local)]
		public DateTime CreatedDate
		{
			get => _createdDate;
			set => _createdDate = value;
		}

		/// <summary>
		/// Ngày sửa được trả về kiểu có timezone
		/// Lưu ý: khi lưu vào Mongo không lưu time zone
		/// </summary>
		[BsonDateTimeOptions(Kind = DateTimeKind.Local)]
		public DateTime ModifiedDate
		{
			// Until a real value is set, ModifiedDate reads as CreatedDate. Setting
			// DateTime.MinValue brings back that fallback.
			get => _modifiedDate == DateTime.MinValue ? CreatedDate : _modifiedDate;
			set => _modifiedDate = value;
		}

		/// <summary>
		/// Equality and hash use Id only. Objects that have not been given an Id share the default
		/// one, so they compare equal and collide in sets. Changing Id while the object sits in a
		/// hash set breaks lookup.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is MongoObject item)
			{
				return this.Id.Equals(item.Id);
			}
			else
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			return this.Id.GetHashCode();
		}
	}
}
