/*
 * Stored OrderNumber for one observation type id within one group id.
 */
namespace DoctorServer.Models
{
	public class OTOrder : MongoObject
	{
		public MongoDB.Bson.ObjectId OTId { get; set; }
		public MongoDB.Bson.ObjectId GroupId { get; set; }
		public int OrderNumber { get; set; }
	}
}
