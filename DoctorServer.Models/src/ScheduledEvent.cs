using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Models
{
    //Danh sách các sự kiện đã lên lịch. VD: Phát triển MH tại cơ sở, huấn luyện tại cơ sở
    public class ScheduledEvent: MongoObject
    {
        //Mã của VFt group
        public ObjectId GroupId { get; set; }
        //Số thứ tự ưu tiên xuất hiện trong danh sách
        public int OrderNo { get; set; }

        //Tiêu đề của sự kiện
        public string Title { get; set; }

        //Mô tả của sự kiện
        public string Description { get; set; }

        //Mã các forms
        public List<ObjectId> FormIds { get; set; }
    }
}
