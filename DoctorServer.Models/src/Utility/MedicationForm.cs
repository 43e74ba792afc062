/*
 * powder is 0, so an unset medication form reads as powder.
 */
namespace DoctorServer.Models.Utility
{
    public enum MedicationForm
    {
        powder = 0,
        tablets = 1,
        capsule = 2
    }
}
