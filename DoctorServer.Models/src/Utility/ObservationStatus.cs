/*
 * Numbered 0 to 3; an unset observation status reads as registered.
 */
namespace DoctorServer.Models.Utility
{
    public enum ObservationStatus
    {
        registered = 0,
        preliminary = 1,
        final = 2,
        amended = 3
    }
}
