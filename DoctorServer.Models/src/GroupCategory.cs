using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Models
{
    /// <summary>
    /// A doctor's own folder in the group menu tree. ParentId is ObjectId.Empty for a top-level
    /// folder; ChildrenIds lists the sub-folders and GroupIds the groups filed here.
    /// </summary>
    public class GroupCategory : MongoObject
    {
        public string Name { get; set; }
        public ObjectId DoctorId { get; set; }
        public ObjectId ParentId { get; set; }
        public List<ObjectId> ChildrenIds { get; set; }
        public List<ObjectId> GroupIds { get; set; }
    }
}
