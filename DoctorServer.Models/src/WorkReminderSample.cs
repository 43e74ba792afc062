/*
 * A stored reminder template owned by a group. It holds a title, detail text and a lead time in
 * minutes, with IsDeleted marking removal instead of deleting the document.
 */
using DoctorServer.Models.Utility;
using MongoDB.Bson;

namespace DoctorServer.Models
{
    public class WorkReminderSample : MongoObject
    {
        public ObjectId GroupId { get; set; }
        public ObjectId CreatorId { get; set; }
        public string Title { get; set; }
        public string Detail { get; set; }
        public int MinutesBeforeReminder { get; set; }
        public bool IsDeleted { get; set; }
    }
}
