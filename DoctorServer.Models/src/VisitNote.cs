/*
 * Two stored records tied to a visit, each linking visit, patient and doctor by ObjectId.
 * VisitMasterNote holds a doctor's name, the note as HTML and a separate ContentSearch text.
 * VisitMasterNoteImage holds an image URL. Both carry an IsDeleted flag, so removal can be marked
 * without deleting the document.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
    public class VisitMasterNote : MongoObject
    {
        public ObjectId PatientId { get; set; }
        public ObjectId VisitId { get; set; }
        public ObjectId DoctorId { get; set; }
        public string DoctorName { get; set; }
        public string HtmlContent { get; set; }
        public string ContentSearch { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class VisitMasterNoteImage : MongoObject
    {
        public string Url { get; set; }
        public ObjectId VisitId { get; set; }
        public ObjectId PatientId { get; set; }
        public ObjectId DoctorId { get; set; }
        public bool IsDeleted { get; set; }
    }
}
