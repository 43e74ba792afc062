/*
 * Plain data for one chat image: its id, url and creation time.
 */
using System;

namespace DoctorServer.Models.Response
{
    public class ChatImageResponse
    {
        public string id { get; set; }

        public string url { get; set; }

        public DateTime createTime { get; set; }
    }
}
