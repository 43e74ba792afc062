using System;

using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
	/// <summary>
	/// One element placed on a form (FormId); stored in the "FormElement" collection. Updating a
	/// form soft-deletes its old elements (IsDelete, DeleteAt) and inserts new ones. Position and
	/// size are floats, and the page is given both by PageId and by PageIndex.
	/// </summary>
	public class FormElement : MongoObject
	{
		public ObjectId FormId { get; set; }
		public string Code { get; set; }
		public ObservationTypeEmbeded ObservationType { get; set; }
		public string ViewId { get; set; }
		public string ViewType { get; set; }
		public EditType EditType { get; set; }
		public FormatStyle FormatStyle { get; set; }
		/// <summary>
		/// Null means no bound.
		/// </summary>
		public float? MaxNumberValue { get; set; }
		public float? MinNumberValue { get; set; }
		public bool IsRequired { get; set; }
		public float Left { get; set; }
		public float Top { get; set; }
		public float Width { get; set; }
		public float Height { get; set; }
		public string PageId { get; set; }
		public int PageIndex { get; set; }
		public int YIndex { get; set; }
		public bool IsDelete { get; set; }
		/// <summary>
		/// Null until the element is soft-deleted.
		/// </summary>
		[BsonDateTimeOptions(Kind = DateTimeKind.Local)]
		public DateTime? DeleteAt { get; set; }
	}
}
