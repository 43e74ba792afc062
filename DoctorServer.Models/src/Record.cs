using MongoDB.Bson;
using System.Collections.Generic;
using DoctorServer.Models.Request;

namespace DoctorServer.Models
{
    public class Record : MongoObject
    {
        public ObjectId VisitId { get; set; }
        public ObjectId PatientId { get; set; }
        public ObjectId FormId { get; set; } //neu co FormId la co add lai thong tin tu form vao

        /// <summary>
        /// Status is a string even though its values are numeric codes. Compare it as text, such as
        /// "1", not as the number 1.
        /// </summary>
        public string Status { get; set; }//-1: hủy; 0-chưa duyệt, 1 đã duyệt; 2 mua thuốc
        public string Name { get; set; }
        public ObjectId CreatorId { get; set; }
        public List<CanvasData> CanvasDatas { get; set; }
        public int FormType { get; set; } // 0: windows/ 1: mobile/2: pc web/ 3: mobile web/4:element
        public string Source { get; set; }

        public Utility.DataState DataState { get; set; }

    }
}
