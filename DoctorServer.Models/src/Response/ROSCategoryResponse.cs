/*
 * Lowercase, [Serializable] shape for a ROS category entry. It holds names and a description, the
 * ros result text, a referenced rosid, a parentId link, a disabled flag, a nullable Order and a
 * modality string.
 */
using MongoDB.Bson.Serialization.Attributes;
using System;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class ROSCategoryResponse
    {
        public string id { get; set; }
        public string name { get; set; }
        public string des { get; set; }

        /// <summary>
        /// Kết quả hỏi bệnh
        /// </summary>
        public string ros { get; set; }

        /// <summary>
        /// reference rosid
        /// </summary>
        public string rosid { get; set; }
        public string parentId { get; set; }
        public bool IsDisabled { get; set; }
        public int? Order { get; set; }
        public string modality { get; set; }
    }
}
