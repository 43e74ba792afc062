/*
 * Identifies a record to edit by patient id together with a form id and a mobile form id.
 */
namespace DoctorServer.Models.Request
{
    public class RecordGetToEditPP
    {
        public string PatientId { get; set; }
        public string FormMobileId { get; set; }
        public string FormId { get; set; }
    }
}
