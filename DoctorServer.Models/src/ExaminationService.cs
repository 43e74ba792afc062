using MongoDB.Bson;

namespace DoctorServer.Models
{
    /// <summary>
    /// Dịch vụ khám: a priced examination service of a group, identified within the group by Code.
    /// </summary>
    public class ExaminationService : MongoObject
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public float Price { get; set; }
        public ObjectId GroupId { get; set; }
        public bool IsDeleted { get; set; }
    }
}
