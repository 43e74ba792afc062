/*
 * Describes one code system entry by its id, name, code and a free-text description.
 */
namespace DoctorServer.Models.Response
{
    public class SystemCodeResponse
    {
        public string Id { get; set; }
        public string SysName { get; set; }
        public string SysCode { get; set; }
        public string Description { get; set; }
    }
}
