/*
 * Describes one medication, marked [Serializable] and with lowercase member names. It holds text
 * fields such as name, unit, dosages and route, int values for status and privacyUse, a groupShare
 * list of BaseItemResponse items and an isFunctionalFoods flag.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class MedicationResponse
    {
        public string id { get; set; }
        public string name { get; set; }
        public string activeIngredient { get; set; }
        public string unit { get; set; }
        public string dosages { get; set; }
        public string route { get; set; }
        public string usage { get; set; }
        public int status { get; set; }
        public string code { get; set; }
        public int privacyUse { get; set; }
        public string content { get; set; }
        public List<BaseItemResponse> groupShare { get; set; }
        public bool isFunctionalFoods { get; set; }
    }
}
