using MongoDB.Bson;

namespace DoctorServer.Models
{
    /// <summary>
    /// A named API token that belongs to one group; looked up by its Token string.
    /// </summary>
    public class GroupApiToken : MongoObject
    {
        public ObjectId GroupId { get; set; }
        public string Name { get; set; }
        public string Token { get; set; }
    }
}
