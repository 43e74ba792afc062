/*
 * Holds one observation's value in several parallel forms. Value and Value2Show are untyped
 * objects, and ValueString, ValueBoolean, ValueInteger, ValueTime, ValueDateTime and
 * ValueSelections are typed. Nothing in this type ties which of them is filled to the int
 * DataType. MinValue and MaxValue are nullable decimals, null when no bound is given.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class ObservationReturn
    {
        public string Id { get; set; }
        public string ObservationTypeId { get; set; }
        public object Value { get; set; }
        public string OTCode { get; set; }
        public object Value2Show { get; set; }
        public string ValueString { get; set; }
        public bool ValueBoolean { get; set; }
        public int ValueInteger { get; set; }
        public string ValueTime { get; set; }
        public System.DateTime ValueDateTime { get; set; }
        public List<string> ValueSelections { get; set; }
        public string Unit { get; set; }
        public decimal? MinValue { get; set; }
        public decimal? MaxValue { get; set; }
        public int ObservationCategory { get; set; }
        public string Name { get; set; }
        public string VisitId { get; set; }
        public int DataType { get; set; }
        public List<ControlSource> DataSource { get; set; }
    }
}
