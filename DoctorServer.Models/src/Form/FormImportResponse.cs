/*
 * Reports an import result as Name and Field pairs, grouped into common, element, recent-element
 * and formula lists.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Form
{
    public class FormImportResponse
    {
        public List<FormItemReturn> CommonInfos { get; set; }

        public List<FormItemReturn> FormElms { get; set; }

        public List<FormItemReturn> FormRecentElms { get; set; }

        public List<FormFormulaItemReturn> FormulaElms { get; set; }
    }

    public class FormItemReturn
    {
        public string Name { get; set; }

        public string Field { get; set; }
    }

    /// <summary>
    /// Formula items reuse the Name and Field pair and add the formula text, so FormulaElms entries
    /// carry all three strings.
    /// </summary>
    public class FormFormulaItemReturn : FormItemReturn
    {
        public string Formula { get; set; }
    }
}
