/*
 * Value for one observation type, identified by OTId and OTCode, with typed value fields side by
 * side.
 */
using System;

using MongoDB.Bson;

using DoctorServer.Models.Utility;

namespace DoctorServer.Models
{
	/// <summary>
	/// Kết quả xét nghiệm nhanh
	/// </summary>
	public class OTMetadata
	{
		public string OTId { get; set; }
		public string OTCode { get; set; }
		public DataType DataType { get; set; }
		public string ValueString { get; set; }
		public bool? ValueBoolean { get; set; }
		/// <summary>
		/// Declared float?, so fractional values fit in this field.
		/// </summary>
		public float? ValueInteger { get; set; }
		public string ValueSelection { get; set; }
		public object Value2Show { get; set; }
        public DateTime? ValueDateTime { get; set; }
    }
}
