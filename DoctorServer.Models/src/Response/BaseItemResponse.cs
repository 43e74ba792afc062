/*
 * Response shapes with a string Id and Name; the group shape adds a string DistrictId.
 */
namespace DoctorServer.Models.Response
{
    public class BaseItemResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class BaseGroupResponse : BaseItemResponse
    {
        public string DistrictId { get; set; }
    }
}
