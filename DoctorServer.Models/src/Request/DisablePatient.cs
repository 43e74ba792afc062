/*
 * Carries only the treatmentId of the treatment to disable.
 */
namespace DoctorServer.Models.Request
{
    public class DisablePatient
    {
        public string treatmentId { get; set; }
    }
}
