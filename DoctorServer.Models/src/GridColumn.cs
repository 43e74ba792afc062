using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
	/// <summary>
	/// One column of a user's custom grid layout (CustomColumnGrid.Columns,
	/// CustomColumnRequest.Columns). No field of it is read or written in this code base, so it
	/// declares none, and stored fields are skipped on read.
	/// </summary>
	[BsonIgnoreExtraElements]
	public class GridColumn
	{
	}
}
