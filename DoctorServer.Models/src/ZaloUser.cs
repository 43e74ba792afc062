/*
 * Holds a single string id. ZaloFollow uses this type for its follower.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;

namespace DoctorServer.Models
{
    public class ZaloUser
    {
        public string id { get; set; }
    }
}
