/*
 * Holds a patient's Height and Weight as floats, keyed by Id.
 */
namespace DoctorServer.Models.Response
{
    public class PatientOtherInfoResponse
    {
        public string Id { get; set; }
        public float Height{ get; set; }
        public float Weight { get; set; }
    }
}
