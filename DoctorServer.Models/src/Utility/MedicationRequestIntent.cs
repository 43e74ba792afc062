/*
 * Medication request intents numbered 0 to 7; an unset value reads as proposal.
 */
namespace DoctorServer.Models.Utility
{
    public enum MedicationRequestIntent
    {
        proposal = 0,
        plan = 1,
        order = 2,
        originalorder = 3,
        reflexorder = 4,
        fillerorder = 5,
        instanceorder = 6,
        option = 7
    }
}
