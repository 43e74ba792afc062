using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
	/// <summary>
	/// The observation type attached to a FormElement (and to FormElementRequest and
	/// FormElementResponse). No field of it is read or written in this code base, so it declares
	/// none, and stored fields are skipped on read.
	/// </summary>
	[BsonIgnoreExtraElements]
	public class ObservationTypeEmbeded
	{
	}
}
