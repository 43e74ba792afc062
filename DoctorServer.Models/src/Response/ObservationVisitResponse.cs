/*
 * Lowercase, [Serializable] observation summary for a visit, with a float value and dataType kept
 * as a string.
 */
using MongoDB.Bson.Serialization.Attributes;
using System;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class ObservationVisitResponse
    {
        public string name { get; set; }

        public string description { get; set; }

        public float value { get; set; }

        public string dataType { get; set; }

        public int observationCategory { get; set; }
    }
}
