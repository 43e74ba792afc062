/*
 * Ward input carrying its Code and Name together with its ProvinceId and DistrictId.
 */
namespace DoctorServer.Models.Request
{
    public class WardRequest
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string ProvinceId { get; set; }
        public string DistrictId { get; set; }
    }
}
