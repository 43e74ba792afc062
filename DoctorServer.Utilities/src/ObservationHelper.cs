/*
 * Turns patient observations into display text and pulls single vital-sign numbers out of a list
 * of observations. GetStringValue and GetStringValue2 switch on the observation type's DataType
 * and format the matching value field, resolving choice selections to the texts of the type's
 * DataSource entries. The four numeric getters share one path: the group's
 * DefaultObservationVitalSigns entry with a fixed Name gives an OTId, that id picks an
 * ObservationType from allOT, and that type's OTCode picks the first matching observation, whose
 * ValueInteger is parsed into the result. Any miss along that path returns 0.
 */
using DoctorServer.Models;
using System.Collections.Generic;
using System.Linq;

namespace DoctorServer.Utilities
{
    public class ObservationHelper
    {
        /// <summary>
        /// Formats an observation by its type's DataType. observationType and observation must not
        /// be null; GetStringValue2 returns "" for a null observation instead. Types without a case
        /// give "", and so do empty values, except String, which returns ValueString unchanged and
        /// so may be null.
        /// </summary>
        public static string GetStringValue(HisObservation observation, ObservationType observationType)
        {
            // Starting empty means a missing value, or a DataType with no case below, returns ""
            // rather than null; only the String case can replace it with null.
            string ValueString = "";
            switch (observationType.DataType)
            {
                // Boolean and PositiveNegative print the same two words, and a null ValueBoolean
                // keeps the empty string.
                case DataType.Boolean:
                    if (observation.ValueBoolean != null)
                    {
                        ValueString = observation.ValueBoolean.Value == true ? "Có" : "Không";
                    }
                    break;
                case DataType.Date:
                    if (observation.ValueDateTime != null)
                    {
                        // In a .NET custom format, "/" stands for the current culture's date
                        // separator. The text therefore reads two-digit day, two-digit month and
                        // four-digit year, but the separators may not be slashes.
                        ValueString = observation.ValueDateTime.Value.ToString("dd/MM/yyyy");
                    }
                    break;
                case DataType.DateTime:
                    if (observation.ValueDateTime != null)
                    {
                        // HH is the 24-hour clock, so 9:05 in the evening prints as 21:05 before
                        // the date; ":" is likewise the culture's time separator.
                        ValueString = observation.ValueDateTime.Value.ToString("HH:mm - dd/MM/yyyy");
                    }
                    break;

                case DataType.MultipleChoice:
                    if (observation.ValueSelections != null)
                    {
                        foreach (var valueId in observation.ValueSelections)
                        {
                            // Each selected id is looked up linearly in DataSource, which must not
                            // be null when selections exist; ids with no match are skipped. Every
                            // match appends its text plus "; ", so matches A and B give "A; B; "
                            // with a trailing separator, and no matches leave "".
                            ControlSource source = observationType.DataSource.Where(t => t.Id == valueId).FirstOrDefault();
                            if (source != null)
                            {
                                ValueString = ValueString + source.Text + "; ";
                            }

                        }
                    }
                    break;
                case DataType.Number:
                    if (observation.ValueInteger.HasValue)
                    {
                        ValueString = observation.ValueInteger.Value.ToString();
                    }
                    break;
                case DataType.String:
                    ValueString = observation.ValueString;
                    break;
                case DataType.PositiveNegative:
                    if (observation.ValueBoolean != null)
                    {
                        ValueString = observation.ValueBoolean.Value == true ? "Có" : "Không";
                    }
                    break;
                case DataType.SingleChoice:
                    // Unlike GetStringValue2, this SingleChoice case joins every matched selection
                    // just as MultipleChoice does, so several stored ids give several texts.
                    if (observation.ValueSelections != null)
                    {
                        foreach (var valueId in observation.ValueSelections)
                        {
                            ControlSource source = observationType.DataSource.Where(t => t.Id == valueId).FirstOrDefault();
                            if (source != null)
                            {
                                ValueString = ValueString + source.Text + "; ";
                            }

                        }
                    }
                    break;
                case DataType.Time:
                    if (observation.ValueDateTime != null)
                    {
                        // Keeps only the hours and minutes, in 24-hour form; the date part is
                        // dropped.
                        ValueString = observation.ValueDateTime.Value.ToString("HH:mm");
                    }
                    break;
            }

            return ValueString;
        }
        /// <summary>
        /// Same as GetStringValue, except that a null observation gives "", list selections are
        /// matched by ValueNumber instead of Id, and SingleChoice keeps a single text.
        /// </summary>
        public static string GetStringValue2(HisObservation observation, ObservationType observationType)
        {
            // observationType is read only after this check, so a null observationType passes
            // without error when observation is also null.
            if(observation == null)
            {
                return "";
            }    
            string ValueString = "";
            switch (observationType.DataType)
            {
                case DataType.Boolean:
                    if (observation.ValueBoolean != null)
                    {
                        ValueString = observation.ValueBoolean.Value == true ? "Có" : "Không";
                    }
                    break;
                case DataType.Date:
                    if (observation.ValueDateTime != null)
                    {
                        ValueString = observation.ValueDateTime.Value.ToString("dd/MM/yyyy");
                    }
                    break;
                case DataType.DateTime:
                    if (observation.ValueDateTime != null)
                    {
                        ValueString = observation.ValueDateTime.Value.ToString("HH:mm - dd/MM/yyyy");
                    }
                    break;

                case DataType.MultipleChoice:
                    if (observation.ValueSelections != null)
                    {
                        foreach (var selection in observation.ValueSelections)
                        {
                            float tmp = 0;
                            // Selections are parsed as numbers using the current culture. A failed
                            // parse leaves tmp at 0, so a non-numeric selection such as "abc"
                            // matches the first source whose ValueNumber is 0, if there is one.
                            float.TryParse(selection, out tmp);
                            // Because the selection text is parsed before comparing, "2" and "2.0"
                            // both become 2 and find the same source.
                            ControlSource source = observationType.DataSource.Where(t => t.ValueNumber == tmp).FirstOrDefault();
                            if (source != null)
                            {
                                ValueString = ValueString + source.Text + "; ";
                            }

                        }
                    }
                    break;
                case DataType.Number:
                    if (observation.ValueInteger.HasValue)
                    {
                        ValueString = observation.ValueInteger.Value.ToString();
                    }
                    break;
                case DataType.String:
                    ValueString = observation.ValueString;
                    break;
                case DataType.PositiveNegative:
                    if (observation.ValueBoolean != null)
                    {
                        ValueString = observation.ValueBoolean.Value == true ? "Có" : "Không";
                    }
                    break;
                case DataType.SingleChoice:
                    if (observation.ValueSelections != null)
                    {
                        foreach (var selection in observation.ValueSelections)
                        {
                            float tmp = 0;
                            float.TryParse(selection, out tmp);
                            ControlSource source = observationType.DataSource.Where(t => t.ValueNumber == tmp).FirstOrDefault();
                            if (source != null)
                            {
                                // Each match overwrites the text, so when there are several
                                // selections the last matching one wins and no "; " is added.
                                ValueString = source.Text;
                            }

                        }
                    }
                    break;
                case DataType.Time:
                    if (observation.ValueDateTime != null)
                    {
                        ValueString = observation.ValueDateTime.Value.ToString("HH:mm");
                    }
                    break;
            }

            return ValueString;
        }

        /// <summary>
        /// group, allObser and allOT must not be null; only group.DefaultObservationVitalSigns may
        /// be null, because it is read through ?. operators.
        /// </summary>
        public static int GetHeight(Group group, List<HisObservation> allObser, List<ObservationType> allOT)
        {
            int height = 0;
            // A null list, or no entry named BodyHeight, leaves the id null. No Id text equals
            // null, so OT ends up null and 0 is returned.
            var chieucaoOTId = group.DefaultObservationVitalSigns?.FirstOrDefault(t => t.Name == "BodyHeight")?.OTId;
            var OT = allOT.FirstOrDefault(t => t.Id.ToString() == chieucaoOTId);
            if(OT == null)
            {
                return height;
            }    
            // Only the first observation with this type's OTCode is read; later observations with
            // the same code are ignored.
            var sobser = allObser.FirstOrDefault(t => t.OTCode == OT.OTCode);
            if (sobser != null)
            {
                if (sobser.ValueInteger != null)
                {
                    // The value is turned into text and parsed back. When parsing fails, TryParse
                    // sets height to 0, the same result as a missing observation, so 0 cannot tell
                    // an absent height from a zero one.
                    int.TryParse(sobser.ValueInteger.ToString(), out height);
                }
            }
            return height;
        }
        public static decimal GetWeight(Group group, List<HisObservation> allObser, List<ObservationType> allOT)
        {

            decimal Weight = 0;
            // This is the same lookup as GetHeight but with the BodyWeight entry; the number still
            // comes from ValueInteger and is parsed as a decimal.
            var cannangOTId = group.DefaultObservationVitalSigns?.FirstOrDefault(t => t.Name == "BodyWeight")?.OTId;
            var OT = allOT.FirstOrDefault(t => t.Id.ToString() == cannangOTId);
            if (OT == null)
            {
                return Weight;
            }
            var sobser = allObser.FirstOrDefault(t => t.OTCode == OT.OTCode);
            if (sobser != null)
            {
                if (sobser.ValueInteger != null)
                {
                    decimal.TryParse(sobser.ValueInteger.ToString(), out Weight);
                }
            }
            return Weight;
        }
        public static int Gethuyetaptt(Group group, List<HisObservation> allObser, List<ObservationType> allOT)
        {
            int height = 0;
            // This is the same lookup path as GetHeight, keyed on the SystolicBloodPressure entry,
            // and it also falls back to 0.
            var OTId = group.DefaultObservationVitalSigns?.FirstOrDefault(t => t.Name == "SystolicBloodPressure")?.OTId;
            var OT = allOT.FirstOrDefault(t => t.Id.ToString() == OTId);
            if (OT == null)
            {
                return height;
            }
            var sobser = allObser.FirstOrDefault(t => t.OTCode == OT.OTCode);
            if (sobser != null)
            {
                if (sobser.ValueInteger != null)
                {
                    int.TryParse(sobser.ValueInteger.ToString(), out height);
                }
            }
            return height;
        }
        public static int Gethuyetapttr(Group group, List<HisObservation> allObser, List<ObservationType> allOT)
        {
            int height = 0;
            // This follows the same path again, keyed on the DiastolicBloodPressure entry, and any
            // miss or failed parse gives 0.
            var OTId = group.DefaultObservationVitalSigns?.FirstOrDefault(t => t.Name == "DiastolicBloodPressure")?.OTId;
            var OT = allOT.FirstOrDefault(t => t.Id.ToString() == OTId);
            if (OT == null)
            {
                return height;
            }
            var sobser = allObser.FirstOrDefault(t => t.OTCode == OT.OTCode);
            if (sobser != null)
            {
                if (sobser.ValueInteger != null)
                {
                    int.TryParse(sobser.ValueInteger.ToString(), out height);
                }
            }
            return height;
        }
    }
}
