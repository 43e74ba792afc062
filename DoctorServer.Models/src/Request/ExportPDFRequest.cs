/*
 * Asks for a PDF export of a prescription. Source, PrescriptionId and PatientName must be
 * non-blank, while PaperSize is optional and may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class ExportPDFRequest
    {
        [Required(ErrorMessage ="Source is empty")]
        public string Source { get; set; }

        [Required(ErrorMessage = "PrescriptionId is empty")]
        public string PrescriptionId { get; set; }

        [Required(ErrorMessage = "PatientName is empty")]
        public string PatientName { get; set; }
        public string PaperSize { get; set; }
    }
}
