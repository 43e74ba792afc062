/*
 * Plain data for one chat message, linking its content and type to a visit and to the doctor by id
 * and name.
 */
using System;

namespace DoctorServer.Models.Response
{
    public class ChatMessageResponse
    {
        public string id { get; set; }

        public string content { get; set; }

        public string type { get; set; }

        public string visitId { get; set; }

        public string doctorId { get; set; }

        public string doctorName { get; set; }

        public DateTime createTime { get; set; }
    }
}
