/*
 * Inpatient is 0, so an unset patient type reads as Inpatient.
 */
namespace DoctorServer.Models.Utility
{
    public enum PatientType
    {
        Inpatient = 0,
        Outpatient = 1
    }
}
