/*
 * Adds group id and code filters to the shared SearchRequest fields.
 */
namespace DoctorServer.Models.Request
{
    public class ExaminationServiceSearchRequest : SearchRequest
    {
        public string GroupId { get; set; }
        public string Code { get; set; }
    }
}
