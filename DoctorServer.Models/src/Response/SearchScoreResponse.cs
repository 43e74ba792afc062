/*
 * Pairs a MongoDB ObjectId with its text-search score; OtherId is a second ObjectId that may be
 * null.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson;

namespace DoctorServer.Models.Response
{
    public class SearchScoreResponse
    {
        public ObjectId Id { get; set; }
        public double TextScore { get; set; }
        public ObjectId? OtherId { get; set; }
    }
}
