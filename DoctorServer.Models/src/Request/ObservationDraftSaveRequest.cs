/*
 * Draft value for one form element of a record, held in several typed slots. valueString and
 * valueSelections can be null, but the bool, int, time and date slots always hold a value. Those
 * default to false, 0, a zero TimeSpan or DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class ObservationDraftSaveRequest
    {
        public string formElementId { get; set; }
        public string formId { get; set; }
        public string recordId { get; set; }
        public string valueString { get; set; }
        public bool valueBoolean { get; set; }
        public int valueInteger { get; set; }
        public TimeSpan valueTime { get; set; }
        public DateTime valueDateTime { get; set; }
        public List<string> valueSelections { get; set; }
    }
}
