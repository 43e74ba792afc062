/*
 * Stored disease entry with a name, an original name, a code and a NameNonUnicode form. It is
 * linked upward by ObjectIds to its type, two subgroups, a group and a chapter.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
    public class Disease : MongoObject
    {
        /// <summary>
        /// Tên loại bệnh
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Tên loại bệnh tiếng anh
        /// </summary>
        public string OriginalName { get; set; }

        public string Code { get; set; }

        public string NameNonUnicode { get; set; }

        public ObjectId TypeId { get; set; }

        public ObjectId SubGroup2Id { get; set; }

        public ObjectId SubGroup1Id { get; set; }

        public ObjectId GroupId { get; set; }
        public ObjectId ChapterId { get; set; }
    }
}
