/*
 * Defines an observation type stored in MongoDB: its data type, unit, valid bounds, extra
 * reference ranges, selectable options and codes in other systems. ExtraRange, ControlSource and
 * CodeOtherSystem are embedded in lists inside the document. ObservationTypeForForm repeats the
 * same fields as a plain class and holds the other-system codes as a single string.
 * MeasureExtension labels MeasureValueType values and returns an empty string for unknown ones.
 */
using System;
using System.Collections.Generic;

using MongoDB.Bson;

using DoctorServer.Models.Utility;

namespace DoctorServer.Models
{
	public class ObservationType : MongoObject
	{
		public DataType DataType { get; set; }
		public ObservationCategory Category { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string OTCode { get; set; }
		public string Unit { get; set; }
		/// <summary>
		/// Nullable bounds, so a missing limit stays null instead of becoming zero.
		/// </summary>
		public decimal? ValidMinValue { get; set; }
		public decimal? ValidMaxValue { get; set; }
		public List<ExtraRange> ExtraRanges { get; set; }
		public ObjectId CreatorId { get; set; }
		public List<ControlSource> DataSource { get; set; }
		public PrivacyUse PrivacyUse { get; set; }
		public string SOSRange { get; set; }
		public List<CodeOtherSystem> ListCodeOtherSystem { get; set; }
		public string ReferenceSystem { get; set; }
		public bool IsDisabled { get; set; }
		public string ROS { get; set; }
		public int? OrderNo { get; set; }
	}

	/// <summary>
	/// Embedded range: its Id is a plain field, not a document _id, and every bound, including the
	/// age limits, is a nullable decimal.
	/// </summary>
	public class ExtraRange
	{
		public ObjectId Id { get; set; }
		public List<ObjectId> OTRangePropertyIds { get; set; }
		public decimal? MinValue { get; set; }
		public decimal? MaxValue { get; set; }
		public decimal? MinAge { get; set; }
		public decimal? MaxAge { get; set; }
		public string Text { get; set; }
		public bool? NormalValue { get; set; }
		public string NormalString { get; set; }
	}

	/// <summary>
	/// Not a MongoObject; ListCodeMapSystem takes the place of ListCodeOtherSystem as a single
	/// string, and there are no created or modified dates.
	/// </summary>
	public class ObservationTypeForForm
	{
		public ObjectId Id { get; set; }
		public DataType DataType { get; set; }
		public ObservationCategory Category { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string OTCode { get; set; }
		public string ListCodeMapSystem { get; set; }
		public string Unit { get; set; }
		public decimal? ValidMinValue { get; set; }
		public decimal? ValidMaxValue { get; set; }
		public List<ExtraRange> ExtraRanges { get; set; }
		public ObjectId CreatorId { get; set; }
		public List<ControlSource> DataSource { get; set; }
		public PrivacyUse PrivacyUse { get; set; }
		public string SOSRange { get; set; }
		public string ReferenceSystem { get; set; }
		public bool IsDisabled { get; set; }
		public string ROS { get; set; }
		public int? OrderNo { get; set; }
	}

	public class CodeOtherSystem
	{
		public ObjectId OtherSystemCodeId { get; set; }
		public string OtherSystem { get; set; }
		public string CodeOther { get; set; }
	}

	/// <summary>
	/// Option entry whose Id and ParentId are strings, not ObjectIds; ValueNumber is optional.
	/// </summary>
	public class ControlSource
	{
		public string Text { get; set; }
		public string Id { get; set; }
		public string ParentId { get; set; }
		public string ImageSrc { get; set; }
		public bool Status { get; set; }
		public float? ValueNumber { get; set; }
	}

	public static class MeasureExtension
    {
		/// <summary>
		/// Shares its name with LogsExtension.ToLabelString; the parameter type decides which
		/// method a call binds to.
		/// </summary>
		public static string ToLabelString(this MeasureValueType cat)
        {
            switch(cat)
            {
				case MeasureValueType.Number:
					return "Số";
				case MeasureValueType.Boolean:
					return "Có/Không";
				case MeasureValueType.MoreLess:
					return "Lớn hơn nhỏ hơn";
				case MeasureValueType.String:
					return "Bất kì";
				case MeasureValueType.Range:
					return "Khoảng số";
				default:
					return "";
			}
        }
    }
}
