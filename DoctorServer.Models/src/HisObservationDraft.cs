using System;
using System.Collections.Generic;

using MongoDB.Bson;

namespace DoctorServer.Models
{
	/// <summary>
	/// A user's unsaved value for one form element of a record; stored in the "ObservationDraft"
	/// collection and looked up by UserId, RecordId, FormId and FormElementId. The value fields
	/// mirror ObservationDraftSaveRequest and are not nullable, so unset ones read as false, 0,
	/// TimeSpan.Zero or DateTime.MinValue.
	/// </summary>
	public class HisObservationDraft : MongoObject
	{
		public ObjectId UserId { get; set; }
		public ObjectId RecordId { get; set; }
		public ObjectId FormId { get; set; }
		public ObjectId FormElementId { get; set; }
		public string ValueString { get; set; }
		public bool ValueBoolean { get; set; }
		public int ValueInteger { get; set; }
		public TimeSpan ValueTime { get; set; }
		public DateTime ValueDateTime { get; set; }
		public List<string> ValueSelections { get; set; }
	}
}
