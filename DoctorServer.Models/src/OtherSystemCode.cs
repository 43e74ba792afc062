/*
 * Stored record holding a Name and a Desc text.
 */
namespace DoctorServer.Models
{
	public class OtherSystemCode : MongoObject
	{
		public string Name { get; set; }
		public string Desc { get; set; }
	}
}
