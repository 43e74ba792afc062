/*
 * Carries one uploaded IFormFile together with a folder name.
 */
using Microsoft.AspNetCore.Http;

namespace DoctorServer.Models.Request
{
    public class UploadMediaFileRequest
    {
        public string Folder { get; set; }
        public IFormFile FormFile { get; set; }
    }
}
