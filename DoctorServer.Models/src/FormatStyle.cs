using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
	/// <summary>
	/// Display style of an item placed on a form page (form element, common info, formula, text).
	/// No field of it is read or written in this code base, so it declares none, and stored fields
	/// are skipped on read.
	/// </summary>
	[BsonIgnoreExtraElements]
	public class FormatStyle
	{
	}
}
