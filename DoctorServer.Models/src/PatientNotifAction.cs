namespace DoctorServer.Models
{
    /// <summary>
    /// Action of a PatientNotification, stored as its int value. No named value is used in this
    /// code base, so none is declared; an unset action is 0.
    /// </summary>
    public enum PatientNotifAction
    {
    }
}
