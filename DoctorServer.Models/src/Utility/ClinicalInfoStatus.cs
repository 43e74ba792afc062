/*
 * inprogress is 0, so an unset clinical info status reads as inprogress.
 */
namespace DoctorServer.Models.Utility
{
    public enum ClinicalInfoStatus
    {
        inprogress = 0,
        completed = 1,
        enteredInError = 2
    }
}
