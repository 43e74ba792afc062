/*
 * A page of VisitResponse items with the total count as an int.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class GetListEncounterForPatientByTypeResponse
    {
        public List<VisitResponse> data { get; set; }

        public int total { get; set; }
    }
}
