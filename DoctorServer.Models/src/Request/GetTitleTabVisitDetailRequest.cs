/*
 * Holds lower-case visitId and patientId strings and an int tab, which is 0 when omitted.
 */
namespace DoctorServer.Models.Request
{
    public class GetTitleTabVisitDetailRequest
    {
        public string visitId { get; set; }
        public string patientId { get; set; }
        public int tab { get; set; }
    }
}
