/*
 * Carries the id of the record to print.
 */
using DoctorServer.Models.Utility;

namespace DoctorServer.Models.Request
{
    public class RecordPrintRequest
    {
        public string recordId { get; set; }
    }
}
