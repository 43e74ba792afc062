/*
 * Selects a patient's observations of one integer category.
 */
namespace DoctorServer.Models.Request
{
    public class ObservationOfPatientRequest
    {
        public string PatientId { get; set; }
        public int ObservationCategory { get; set; }
    }

}
