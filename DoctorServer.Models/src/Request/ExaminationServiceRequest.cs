/*
 * Receives an examination service from a form, checks it with data annotations, and turns it into
 * an ExaminationService through ToModel.
 */
using MongoDB.Bson;
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class ExaminationServiceRequest
    {
        public string Id { get; set; }

        [Required(ErrorMessage = "Bạn cần nhập tên dịch vụ khám")]
        public string Name { get; set; }

        /// <summary>
        /// Allows only one or more ASCII letters, digits and the listed symbols. For example, KB-01
        /// passes, while KB 01 (with a space) or a letter carrying a diacritic fails.
        /// </summary>
        [Required(ErrorMessage = "Bạn cần nhập mã dịch vụ khám")]
        [RegularExpression(@"^[a-zA-Z0-9@#%&$',.-]+$", ErrorMessage = "Mã dịch vụ khám không được chứa dấu cách hoặc có dấu")]
        public string Code { get; set; }

        [Range(0, double.MaxValue, ErrorMessage = "Giá tiền cần lớn hơn 0")]
        [Required(ErrorMessage = "Bạn cần nhập giá tiền")]
        public float Price { get; set; }

        [Required(ErrorMessage = "Bạn phải chọn nhóm")]
        public string GroupId { get; set; }

        public bool IsDeleted { get; set; }
        public string FormId { get; set; }

        /// <summary>
        /// Trims Name and Code and parses GroupId. A null Name or Code throws, and a GroupId that
        /// is not a valid ObjectId string makes ObjectId.Parse throw. Id and FormId are not copied
        /// to the model.
        /// </summary>
        public ExaminationService ToModel()
        {
            return new ExaminationService()
            {
                Name = Name.Trim(),
                Code = Code.Trim(),
                Price = Price,
                IsDeleted = IsDeleted,
                GroupId = ObjectId.Parse(GroupId)
            };
        }
    }
}
