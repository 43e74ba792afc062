/*
 * Sets a boolean Status for the record named by PmrCode, with UserOnline held as a string.
 */
using System;

namespace DoctorServer.Models.Request
{
    [Serializable()]
    public class UpdateMedicationStatusRequest
    {
        public string PmrCode { get; set; }
        public string UserOnline { get; set; }
        public bool Status { get; set; }

    }
}
