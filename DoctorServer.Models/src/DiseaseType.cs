using System;
using DoctorServer.Models;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
    /// <summary>
    /// Disease type, stored with the ids of both subgroups, its group and its chapter.
    /// </summary>
    public class DiseaseType : MongoObject
    {
        /// <summary>
        /// Tên loại bệnh
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Tên loại bệnh tiếng anh
        /// </summary>
        public string OriginalName { get; set; }

        /// <summary>
        /// Mã loại bệnh
        /// </summary>
        public string Code { get; set; }

        public ObjectId SubGroup2Id { get; set; }

        public ObjectId SubGroup1Id { get; set; }

        public ObjectId GroupId { get; set; }

        public ObjectId ChapterId { get; set; }
    }

    /// <summary>
    /// Subgroup below SubGroup1, carrying its parent ids up to the chapter. FromType and ToType are
    /// plain strings.
    /// </summary>
    public class DiseaseSubGroup2 : MongoObject
    {
        /// <summary>
        /// Tên nhóm
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Tên nhóm tiếng anh
        /// </summary>
        public string OriginalName { get; set; }

        /// <summary>
        /// Mã nhóm
        /// </summary>
        public string Code { get; set; }
        public string FromType { get; set; }
        public string ToType { get; set; }
        public ObjectId SubGroup1Id { get; set; }

        public ObjectId GroupId { get; set; }

        public ObjectId ChapterId { get; set; }
    }

    /// <summary>
    /// Subgroup below a group, carrying GroupId and ChapterId.
    /// </summary>
    public class DiseaseSubGroup1 : MongoObject
    {
        /// <summary>
        /// Tên nhóm
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Tên nhóm tiếng anh
        /// </summary>
        public string OriginalName { get; set; }

        /// <summary>
        /// Mã nhóm
        /// </summary>
        public string Code { get; set; }
        public string FromType { get; set; }
        public string ToType { get; set; }
        public ObjectId GroupId { get; set; }

        public ObjectId ChapterId { get; set; }
    }

    /// <summary>
    /// Group inside a chapter. BYTCode is a second code string kept beside Code.
    /// </summary>
    public class DiseaseGroup : MongoObject
    {
        /// <summary>
        /// Tên nhóm
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Tên nhóm tiếng anh
        /// </summary>
        public string OriginalName { get; set; }

        /// <summary>
        /// Mã nhóm
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Mã nhóm
        /// </summary>
        public string BYTCode { get; set; }
        public string FromType { get; set; }
        public string ToType { get; set; }

        public ObjectId ChapterId { get; set; }
    }

    /// <summary>
    /// Top level of the disease catalogue. Code and Index are both strings.
    /// </summary>
    public class DiseaseChapter : MongoObject
    {
        /// <summary>
        /// Tên chương
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Tên chương tiếng anh
        /// </summary>
        public string OriginalName { get; set; }

        /// <summary>
        /// Số chương
        /// </summary>
        public string Code { get; set; }
        public string FromType { get; set; }
        public string ToType { get; set; }
        /// <summary>
        /// Index is a string, so sorting by it compares text: "10" comes before "9".
        /// </summary>
        public string Index { get; set; }
    }
}
