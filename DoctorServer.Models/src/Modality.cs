/*
 * Stored modality record with its own Id; it does not derive from MongoObject.
 */
#region Mongo
using MongoDB.Bson;
#endregion
namespace DoctorServer.Models
{
	public class Modality
	{
		public ObjectId Id { get; set; }
		public string ModalityCode { get; set; }
		public string Description { get; set; }
	}
}
