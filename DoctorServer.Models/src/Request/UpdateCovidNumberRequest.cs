/*
 * Pairs a patient id with a covidNumber that is kept as a string.
 */
using System;

namespace DoctorServer.Models.Request
{
    [Serializable()]
    public class UpdateCovidNumberRequest
    {
        public string patientId { get; set; }
        public string covidNumber { get; set; }
    }
}
