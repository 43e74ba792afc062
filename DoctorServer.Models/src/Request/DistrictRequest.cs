/*
 * Holds a district's code, its name and the id of its province.
 */
namespace DoctorServer.Models.Request
{
    public class DistrictRequest
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string ProvinceId { get; set; }
    }
}
