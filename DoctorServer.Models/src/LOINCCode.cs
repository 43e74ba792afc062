/*
 * Stored code record, which Dosage embeds for its Route and Method.
 */
namespace DoctorServer.Models
{
	public class LOINCCode : MongoObject
	{
        public string Code { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
    }
}
