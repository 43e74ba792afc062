/*
 * Saves one observation value for a visit and patient. ValueInteger is a string and ValueBoolean a
 * plain bool, so a missing boolean binds to false.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class SaveObservationRequest
    {
       public string VisitId { get; set; }
       public string PatientId { get; set; }
       public string ObservationTypeId { get; set; }
       public string ValueString { get; set; }
       public string ValueInteger { get; set; }
       public bool ValueBoolean { get; set; }
       public List<string> ValueSelections { get; set; }
       public int DataType { get; set; }
    }
}
