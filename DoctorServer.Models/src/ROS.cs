/*
 * Standalone entry with its own Id, a name and an order; it is not a MongoObject.
 */
using MongoDB.Bson;

namespace DoctorServer.Models
{
    public class ROS
    {
        public ObjectId Id { get; set; }
        public string ROSName { get; set; }
        public int Order { get; set; }
    }
}
