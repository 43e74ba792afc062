/*
 * Defines the payload for saving a visit record's observations and the value types it carries.
 * ObservationData holds one observation type id with several typed value slots. ReferObservation
 * holds a referenced string or date-time value.
 */
using DoctorServer.Models.Utility;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class RecordSaveRequest
    {
        public string source { get; set; }
        public string recordId { get; set; }
        public string visitId { get; set; }
        public string formId { get; set; }
        public List<ObservationData> observationDatas { get; set; }
        /// <summary>
        /// Recent values use the same ObservationData shape as the current ones, in a separate
        /// list.
        /// </summary>
        public List<ObservationData> observationRecentDatas { get; set; }
        public List<ReferObservation>  referObservationTypes { get; set; }
    }

    /// <summary>
    /// Every slot is nullable or a reference, so any slot the client leaves out stays null.
    /// </summary>
    public class ObservationData
    {
        public string otId { get; set; }
        public string valueString { get; set; }
        public bool? valueBoolean { get; set; }
        public float? valueNumber { get; set; }
        /// <summary>
        /// valueTime is a string while the date slots are DateTime?, so a time of day binds without
        /// date parsing.
        /// </summary>
        public string valueTime { get; set; }
        public DateTime? valueDate { get; set; }
        public DateTime? valueDateTime { get; set; }
        public List<string> valueSelections { get; set; }
    }

    /// <summary>
    /// Pairs a canvas id with its value, kept as a string.
    /// </summary>
    public class CanvasData
    {
        public string canvasId { get; set; }
        public string value { get; set; }
    }

    /// <summary>
    /// Pairs a formula id with its nullable numeric result.
    /// </summary>
    public class FormulaValue
    {
        public string FormularId { get; set; }
        public float? value { get; set; }
    }

    public class ReferObservation
    {
        public string ReferId { get; set; }
        public string ValueString { get; set; }
        public DateTime? ValueDateTime { get; set; }
    }
}
