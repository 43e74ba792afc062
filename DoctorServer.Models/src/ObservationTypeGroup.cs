/*
 * Link record pairing one observation type id with one group id.
 */
namespace DoctorServer.Models
{
	public class ObservationTypeGroup : MongoObject
	{
		public MongoDB.Bson.ObjectId ObservationTypeId { get; set; }
		public MongoDB.Bson.ObjectId GroupId { get; set; }
	}
}
