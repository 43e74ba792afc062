/*
 * Reports an uploaded file's stored name, previous name, bare name, path and an int uploaded
 * value; the subtype adds a full URL.
 */
using System;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class UploadResponse
    {
        public string fileName { get; set; }
        public string oldFileName { get; set; }
        public string fileNameOnly { get; set; }
        public string path { get; set; }
        public int uploaded { get; set; }
    }
    
    public class UploadFullUrlResponse : UploadResponse
    {
        public string fullUrl { get; set; }
    }
}
