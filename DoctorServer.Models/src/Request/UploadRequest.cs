using Microsoft.AspNetCore.Http;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class UploadRequest
    {
        public string TypeUpload { get; set; } // dir || file
        public string FileCategory { get; set; } // report
        public string FileName { get; set; }
        /// <summary>
        /// The single FormFile and the Files list are separate fields, and both can arrive
        /// together.
        /// </summary>
        public IFormFile FormFile { get; set; }
        public string VisitId { get; set; }
        public string Title { get; set; }

        /* 
         * Chính sách chia sẻ công khai tài liệu theo TT-46/2018-BYT, áp dụng: 
         * 1. Chế độ thông thường.
         * 2. Chế độ bảo mật.
         * 3. Chế độ công khai.
         */
        public int Policy { get; set; }
        public string Link { get; set; }
        public string PatientId { get; set; }
        public string GroupId { get; set; }

        public List<IFormFile> Files { get; set; }
        /// <summary>
        /// FileNames is a separate list, so nothing here keeps it aligned with Files.
        /// </summary>
        public List<string> FileNames { get; set; }
        public string Comment { get; set; }
        public bool IsKeyImage { get; set; }
        public bool IsKeyDocument { get; set; }
    }

    public class VisitPdfUploadRequest: UploadRequest
    {
        /// <summary>
        /// Adds a list of titles on top of the base upload fields.
        /// </summary>
        public List<string> FileTitles { get; set; }
    }
}
