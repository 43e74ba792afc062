/*
 * A Zalo message with text and msg_id, both strings. Unlike ZaloFollow, it is not a MongoObject.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;

namespace DoctorServer.Models
{
    public class ZaloMessage
    {

        public string text { get; set; }
        public string msg_id { get; set; }
    }
}
