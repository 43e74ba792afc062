using System;
using System.Collections.Generic;

using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

using DoctorServer.Models.Utility;

namespace DoctorServer.Models
{
	/// <summary>
	/// One recorded reading of an ObservationType (OTId) for a patient in a visit; stored in the
	/// "Observation" collection. The reading sits in the typed Value* field chosen by DataType; a
	/// Number range keeps its lower bound in ValueInteger and its upper bound in
	/// ValueIntegerRangeMax. Name and OTCode are copies of the type's fields. Unit and Description
	/// (from the type) and LoincCode (from OTCode) are filled when the readings of a visit are read.
	/// </summary>
	public class HisObservation : MongoObject
	{
		public ObjectId PatientId { get; set; }
		public ObjectId VisitId { get; set; }
		public ObjectId OTId { get; set; }
		public string Name { get; set; }
		public string OTCode { get; set; }
		public string LoincCode { get; set; }
		public string Unit { get; set; }
		public string Description { get; set; }
		public ObservationCategory ObservationCategory { get; set; }
		public DataType DataType { get; set; }
		/// <summary>
		/// Non-nullable float, so an unset value reads as 0.
		/// </summary>
		public float Value { get; set; }
		public string ValueString { get; set; }
		public bool? ValueBoolean { get; set; }
		/// <summary>
		/// A float despite the name, so fractional readings are kept.
		/// </summary>
		public float? ValueInteger { get; set; }
		public float? ValueIntegerRangeMax { get; set; }
		[BsonDateTimeOptions(Kind = DateTimeKind.Local)]
		public DateTime? ValueDateTime { get; set; }
		[BsonDateTimeOptions(Kind = DateTimeKind.Local)]
		public DateTime? ValueTime { get; set; }
		public List<string> ValueSelections { get; set; }
		/// <summary>
		/// Id of the reading in an outside system; looked up together with ReferenceSystem.
		/// </summary>
		public string ReferenceID { get; set; }
		public string ReferenceSystem { get; set; }
	}
}
