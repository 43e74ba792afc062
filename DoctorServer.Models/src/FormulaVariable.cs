using DoctorServer.Models.Utility;

namespace DoctorServer.Models
{
	/// <summary>
	/// A named input of a Formula script; embedded in Formula.Variables and the base of
	/// FormulaVariableRequest. Type says where the value comes from (common info, observation type
	/// or most recent observation), and SourceId is the id of that source as a string.
	/// </summary>
	public class FormulaVariable
	{
		public string Name { get; set; }
		public DataType DataType { get; set; }
		public CalculateSourceType Type { get; set; }
		public string SourceId { get; set; }
	}
}
