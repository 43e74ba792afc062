/*
 * A stored ward with a name and code. It always links to a province and may link to a district,
 * since DistrictId is nullable and ProvinceId is not.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;

namespace DoctorServer.Models
{
    public class Ward : MongoObject
    {
        public string Name { get; set; }
        public ObjectId? DistrictId { get; set; }
        public ObjectId ProvinceId { get; set; }
        public string Code { get; set; }
    }
}
