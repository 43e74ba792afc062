/*
 * Plain data for one master note image: id, url and creation time.
 */
using System;

namespace DoctorServer.Models.Response
{
    public class MasterNoteImageResponse
    {
        public string id { get; set; }

        public string url { get; set; }

        public DateTime createTime { get; set; }
    }
}
