/*
 * MongoObject record pairing one user id with one group user id.
 */
using MongoDB.Bson;

namespace DoctorServer.Models
{
    public class UserGroup : MongoObject
    {
        public ObjectId GroupUserId { get; set; }
        public ObjectId UserId { get; set; }
    }
}
