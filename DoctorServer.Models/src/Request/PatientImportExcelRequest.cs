/*
 * An uploaded file posted as form data, together with the id of the target group.
 */
using Microsoft.AspNetCore.Http;

namespace DoctorServer.Models.Request
{
    public class PatientImportExcelRequest
    {
        public IFormFile postedFile { get; set; }
        public string GroupId { get; set; }
    }
}
