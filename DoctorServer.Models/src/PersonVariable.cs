using System.ComponentModel;
namespace DoctorServer.Models
{
    /// <summary>
    /// Bien mo ta nguoi dung trong mail, noi dung tin nhan
    /// </summary>
    public class PersonVariable
    {
        /// <summary>
        /// Họ và tên
        /// </summary>
        [Description("fa-user")]
        [DisplayName("Họ và tên")]
        public string FullName { get; set; }

        /// <summary>
        /// Địa chỉ
        /// </summary>
        [Description("fa-map-pin")]
        [DisplayName("Địa chỉ")]
        public string Address { get; set; }

        /// <summary>
        /// Tuổi
        /// </summary>
        [Description("fa-line-chart")]
        [DisplayName("Tuổi")]
        public int Age { get; set; }

        /// <summary>
        /// Năm sinh
        /// </summary>
        [Description("fa-navicon")]
        [DisplayName("Năm sinh")]
        public int YOB { get; set; }

        /// <summary>
        /// Email
        /// </summary>
        [Description("fa-envelope")]
        [DisplayName("Email")]
        public string Email { get; set; }

        /// <summary>
        /// Số điện thoại
        /// </summary>
        [Description("fa-phone")]
        [DisplayName("Số ĐT")]
        public string PhoneNo { get; set; }

        /// <summary>
        /// Mã
        /// </summary>
        [Description("fa-file")]
        [DisplayName("Mã")]
        public string Code { get; set; }
        
        /// <summary>
        /// Họ và tên
        /// </summary>
        public string Addition_Name { get; set; }

        /// <summary>
        /// Quan hệ
        /// </summary>
        public string Addition_Relative { get; set; }

        /// <summary>
        /// Số điện thoại
        /// </summary>
        public string Addition_Phone { get; set; }

        /// <summary>
        /// Email
        /// </summary>
        public string Addition_Email { get; set; }

    }
}
