/*
 * Repeat rates; 1 to 5 rise in frequency, and OneTime sits apart at 6.
 */
namespace DoctorServer.Models
{
    public enum Frequency
    {
        OncePerWeek = 1,
        TwoDaysOneTime = 2,
        OncePerDay = 3,
        TwicePerDay = 4,
        ThricePerDay = 5,
        OneTime = 6
    }
}
