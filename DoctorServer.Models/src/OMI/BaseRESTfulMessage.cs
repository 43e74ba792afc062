/*
 * Minimal payload holding a single lower-case message string, null until set.
 */
namespace DoctorServer.Models.OMI
{
    public class BaseRESTfulMessage
    {
        public string message { get; set; }
    }
}
