/*
 * TokenInfo records an issued token with its MongoDB ids, account, client addresses, user agent,
 * lifetime and creation and expiry times, while TokenModel is the smaller shape carrying only the
 * token, its expiry and its validity span.
 */
using MongoDB.Bson;
using System;

namespace DoctorServer.Models.Authentications
{
    public class TokenInfo
    {
        public ObjectId Id { set; get; }
        public ObjectId IdAccount { set; get; }
        public string Token { set; get; }
        public string Metadata { set; get; }
        public double TimeToLife { set; get; }
        public string LocalIpAddress { set; get; }
        public string PublicIpAddress { set; get; }
        public string UserAgent { set; get; }
        public DateTime CreateAt { set; get; }
        public DateTime ExpireAt { set; get; }
    }

    public class TokenModel {
        public string Token { get; set; }
        public DateTime ExpireOn { get; set; }
        public double ValidFor { get; set; }
    }
}
