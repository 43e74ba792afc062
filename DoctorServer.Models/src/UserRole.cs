/*
 * MongoObject record pairing a user id with a role id; neither ObjectId is nullable.
 */
using MongoDB.Bson;

namespace DoctorServer.Models
{
    public class UserRole : MongoObject
    {
        public ObjectId UserId { get; set; }
        public ObjectId RoleId { get; set; }
    }
}
