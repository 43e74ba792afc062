/*
 * Pairs a patient's user id with a doctor id. Required rejects either one if it is null, empty or
 * blank.
 */
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class PrivateChatPatientDoctorRequest
    {
        [Required(ErrorMessage = "PatientUserId Empty")]
        public string PatientUserId { get; set; }
        [Required(ErrorMessage = "DoctorId Empty")]
        public string DoctorId { get; set; }
    }
}
