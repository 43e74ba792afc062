/*
 * Pairs a record id with the reason given for denying it.
 */
namespace DoctorServer.Models.Request
{
    public class DeniedCovidRequest
    {
        public string id { get; set; }
        public string reason { get; set; }
    }
}
