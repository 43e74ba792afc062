/*
 * Request body for an API token record: its id, the owning group id, a display name and the token
 * string.
 */
namespace DoctorServer.Models.Request
{
    public class GroupApiTokenRequest
    {
        public string Id {get; set;}
        public string GroupId {get; set;}
        public string Name {get; set;}
        public string Token {get; set;}
        
    }
}
