/*
 * A stored follow record for Zalo. It keeps oa_id, app_id and user_id_by_app as strings, the
 * follower as a ZaloUser, a phone number, and IsFollow for whether the follow is on.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;

namespace DoctorServer.Models
{
    public class ZaloFollow : MongoObject
    {
        public string oa_id { get; set; }
        public string app_id { get; set; }
        public string user_id_by_app { get; set; }
        public ZaloUser follower { get; set; }
        public string phone { get; set; }
        public bool IsFollow { get; set; }
    }
}
