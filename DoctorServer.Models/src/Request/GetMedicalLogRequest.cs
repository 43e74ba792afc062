/*
 * Holds only Page and PageSize for reading the medical log.
 */
namespace DoctorServer.Models.Request
{
    public class GetMedicalLogRequest
    {
        public int Page { get; set; }
        public int PageSize { get; set; }
    }
}
