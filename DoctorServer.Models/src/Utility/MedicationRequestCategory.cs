/*
 * inpatient is 0, so an unset category reads as inpatient.
 */
namespace DoctorServer.Models.Utility
{
    public enum MedicationRequestCategory
    {
        inpatient = 0,
        outpatient = 1,
        community = 2,
        discharge = 3
    }
}
