/*
 * Plain result holder pairing an integer Code with a text Message.
 */
namespace DoctorServer.Models
{
	public class FunctionResult
	{
		public int Code { get; set; }
		public string Message { get; set; }
	}
}
