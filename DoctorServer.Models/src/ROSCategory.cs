/*
 * Category entry tied to a ROS entry through ROSId, nestable through ParentId, with a nullable
 * Order and a disabled flag.
 */
using MongoDB.Bson;

namespace DoctorServer.Models
{
    public class ROSCategory : MongoObject
    {
        public ObjectId ROSId { get; set; }
        public string Name { get; set; }
        public string ROS { get; set; }
        public string Des { get; set; }
        public ObjectId ParentId { get; set; }
        public bool IsDisabled { get; set; }
        public int? Order { get; set; }
        public string Modality { get; set; }
    }
}
