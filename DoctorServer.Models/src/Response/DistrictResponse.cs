/*
 * Plain data for one district: id, name and code.
 */
namespace DoctorServer.Models.Response
{
    public class DistrictResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
    }
}
