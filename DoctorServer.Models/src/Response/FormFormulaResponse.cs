namespace DoctorServer.Models.Response
{
    /// <summary>
    /// A formula placed on a form page, as sent to clients in DPFormUpdateResponse.Formulas. Same
    /// members as FormFormula, with FormulaId as a string.
    /// </summary>
    public class FormFormulaResponse
    {
        public string FormulaId { get; set; }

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
