using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
	/// <summary>
	/// One page of a DPForm (DPForm.Pages); placed items point at it through PageId and PageIndex.
	/// No field of it is read or written in this code base, so it declares none, and stored fields
	/// are skipped on read.
	/// </summary>
	[BsonIgnoreExtraElements]
	public class PageForm
	{
	}
}
