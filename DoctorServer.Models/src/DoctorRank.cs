/*
 * Stored doctor rank with a name, an integer code and a description.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson;

namespace DoctorServer.Models
{
    public class DoctorRank : MongoObject
    {
        public string Name { get; set; }
        public int Code { get; set; }
        public string Descripion { get; set; }
    }
}
