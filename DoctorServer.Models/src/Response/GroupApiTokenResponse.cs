/*
 * Plain data for one group API token: id, group id, name and token string.
 */
namespace DoctorServer.Models.Response
{
    public class GroupApiTokenResponse
    {
        public string Id { get; set; }

        public string GroupId { get; set; }

        public string Name { get; set; }

        public string Token { get; set; }
    }
}
