/*
 * Province data given as a code, a short name and a full name.
 */
namespace DoctorServer.Models.Request
{
    public class ProvinceRequest
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Fullname { get; set; }
    }
}
