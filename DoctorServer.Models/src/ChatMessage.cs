/*
 * Stored chat message linked to a visit and a doctor, with the doctor's name copied in, a type
 * string and HTML content. IsDeleted defaults to false, so new messages start out not deleted.
 */
using System;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
    public class ChatMessage : MongoObject
    {
        public ObjectId VisitId { get; set; }
        public ObjectId DoctorId { get; set; }
        public string DoctorName { get; set; }
        public string Type { get; set; }
        public string HtmlContent { get; set; }
        public bool IsDeleted { get; set; } = false;
    }
}
