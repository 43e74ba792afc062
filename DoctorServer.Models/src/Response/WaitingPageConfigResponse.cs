using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class WaitingPageConfigResponse
    {
        public string Id { get; set; } // id lưu cấu hình
        public string UserId { get; set; } // id User
        public string Name { get; set; } // Tên cấu hình
        /// <summary>
        /// NumberDoctor is stored apart from ListDoctorIds, and nothing here keeps it equal to the
        /// list count.
        /// </summary>
        public int NumberDoctor { get; set; } // Số bác sỹ
        public List<string> ListDoctorIds { get; set; } // Các bác sỹ mà user được xem
        public List<string> ListColumns { get; set; }
        public string HeaderHtml { get; set; }
        public string Description { get; set; }
        public string FontSizeGrid { get; set; }
        public string ThemeStyle { get; set; }
    }
}
