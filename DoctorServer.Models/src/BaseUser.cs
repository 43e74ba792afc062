/*
 * Minimal user reference pairing a MongoDB ObjectId with a user name and a full name.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson;

namespace DoctorServer.Models
{
    public class BaseUser
    {
        public ObjectId UserId { get; set; }
        public string UserName { get; set; }
        public string FullName { get; set; }
    }
}
