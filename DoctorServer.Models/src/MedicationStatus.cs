namespace DoctorServer.Models
{
    /// <summary>
    /// Values of Medication.Status, which is stored as a plain int. 1 is active; 2 marks a
    /// suspended medication.
    /// </summary>
    public enum MedicationStatus
    {
        ACTIVE = 1
    }
}
