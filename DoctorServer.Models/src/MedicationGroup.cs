namespace DoctorServer.Models
{
	/// <summary>
	/// Đơn thuốc sử dụng để chia sẻ giữa các nhóm
	/// </summary>
	public class MedicationGroup : MongoObject
	{
		/// <summary>
		/// Each document links one medication to one group.
		/// </summary>
		public MongoDB.Bson.ObjectId MedicationId { get; set; }
		public MongoDB.Bson.ObjectId GroupId { get; set; }
	}
}
