/*
 * Note document with a header image, plus a parameter type that holds a user, an id and a body.
 */
using System;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
	public class Note
	{
		/// <summary>
		/// InternalId is the MongoDB _id, while the string Id is an ordinary stored field; Note
		/// does not derive from MongoObject.
		/// </summary>
		[BsonId]
		public ObjectId InternalId { get; set; }
		public string Id { get; set; }
		public NoteImage HeaderImage { get; set; }
		public int UserId { get; set; }
		public string Body { get; set; } = string.Empty;
		[BsonDateTimeOptions]
		public DateTime UpdatedOn { get; set; } = DateTime.Now;
	}

	public class NoteImage
	{
		public long ImageSize { get; set; }
		public string Url { get; set; } = string.Empty;
		public string ThumbnailUrl { get; set; } = string.Empty;
	}

	public class NoteParam
	{
		public int UserId { get; set; }
		public string Id { get; set; } = string.Empty;
		public string Body { get; set; } = string.Empty;
	}
}
