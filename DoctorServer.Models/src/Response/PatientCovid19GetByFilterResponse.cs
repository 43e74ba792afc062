/*
 * Pairs a Source list of ReceivingPatientCovid19Response items with a long Total count.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class PatientCovid19GetByFilterResponse
    {
        public List<ReceivingPatientCovid19Response> Source { get; set; }
        public long Total { get; set; }
    }
}
