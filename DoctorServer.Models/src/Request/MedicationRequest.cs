/*
 * Serializable create or update data for one medication. It holds the name, form, active
 * ingredient, unit, dosages, content, route and usage text, integer status and privacy use values,
 * a PMRCode, the group ids it belongs to and a functional-food flag.
 */
using DoctorServer.Models.Utility;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class MedicationRequest
    {
        public string id { get; set; }
        public string Name { get; set; }
        public MedicationForm Form { get; set; }
        public string ActiveIngredient { get; set; }
        public string Unit { get; set; }
        public string Dosages { get; set; }
        public string Content { get; set; }
        public string Route { get; set; }
        public string Usage { get; set; }
        public int Status { get; set; }
        public string PMRCode { get; set; }
        public int PrivacyUse { get; set; }
        public List<string> GroupIds { get; set; }
        public bool IsFunctionalFoods { get; set; }
    }
}
