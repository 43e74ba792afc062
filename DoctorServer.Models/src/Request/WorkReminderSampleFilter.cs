/*
 * Query filter holding GroupId as a MongoDB ObjectId, an optional Title, and Skip and Take counts
 * for paging.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models.Request
{
    public class WorkReminderSampleFilter
    {
        public ObjectId GroupId { get; set; }
        public string Title { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
    }
}
