using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Models
{
    /// <summary>
    /// The doctor and patient lists are stored inside the room document. Later changes to those
    /// users are not reflected here.
    /// </summary>
    public class RoomPatient: MongoObject
    {
        public string RoomName { get; set; }
        public ObjectId GroupId { get; set; }
        public string GroupName { get; set; }
        public List<BaseUser> ListDoctor { get; set; } // List of user the new appointment will sending to. New: when visit created, old: when created by admin
        public ObjectId CreatedBy { get; set; }
        public string CreatedByUserName { get; set; }
        public ObjectId ModifiedBy { get; set; }
        public string ModifiedByUserName { get; set; }
        public List<BasePatient> ListPatient { get; set; }
    }
}
