/*
 * Stored district with a name and a code, linked to its province by ObjectId.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson;

namespace DoctorServer.Models
{
    public class District : MongoObject
    {
        public string Name { get; set; }
        public ObjectId ProvinceId { get; set; }
        public string Code { get; set; }
    }
}
