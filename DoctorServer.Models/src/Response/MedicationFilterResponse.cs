/*
 * Pairs a long total with a source list of MedicationResponse items.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class MedicationFilterResponse
    {
        public long total { get; set; }
        public List<MedicationResponse> source { get; set; }
    }
}
