/*
 * One medication line tied to a prescription by PrecriptionId. It holds the drug's id, name, code,
 * active ingredient and unit, with amount, priority, status and the authoring doctor. AuthoredOn
 * is a non-nullable DateTime and Amount an Int32, so omitted values read as DateTime.MinValue and
 * 0.
 */
using System;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class AddMedicationRequest
    {
        public string PrecriptionId { get; set; }
        public string Id { get; set; }
        public string Text { get; set; }
        public string Status { get; set; }
        public int Priority { get; set; }
        public bool DoNotPerform { get; set; }
        public string MedicationId { get; set; }
        public Int32 Amount { get; set; }
        public string MedicationName { get; set; }
        public string MedicationCode { get; set; }
        public string ActiveIngredient { get; set; }
        public string UnitName { get; set; }
        public DateTime AuthoredOn { get; set; }
        public string DoctorId { get; set; }
        public Boolean IsFunctionalFoods { get; set; }
        public string Content { get; set; }

    }
}
