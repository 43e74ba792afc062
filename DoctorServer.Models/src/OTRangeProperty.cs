/*
 * Stored property with a type, a name and a code.
 */
namespace DoctorServer.Models
{
	public class OTRangeProperty : MongoObject
	{
		public OTRangePropertyType Type { get; set; }
		public string PropertyName { get; set; }
		public string PropertyCode { get; set; }
	}
}
