/*
 * Pairs a VisitId with the RefVisitId it relates to, both as strings.
 */
namespace DoctorServer.Models.Request
{
    public class RelatedVisitRequest
    {
        public string VisitId { get; set; }
        public string RefVisitId { get; set; }
    }
}
