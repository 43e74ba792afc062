using MongoDB.Bson;

namespace DoctorServer.Models
{
	/// <summary>
	/// A formula placed on a form page; embedded in DPForm.Formulas. FormulaId points to a Formula
	/// document. The members mirror FormFormulaRequest: position and size are floats, and the page
	/// is given both by PageId and by PageIndex.
	/// </summary>
	public class FormFormula
	{
		public ObjectId FormulaId { get; set; }
		public string Name { get; set; }
		public string ViewId { get; set; }
		public FormatStyle FormatStyle { get; set; }
		public float Left { get; set; }
		public float Top { get; set; }
		public float Width { get; set; }
		public float Height { get; set; }
		public string PageId { get; set; }
		public int PageIndex { get; set; }
	}
}
