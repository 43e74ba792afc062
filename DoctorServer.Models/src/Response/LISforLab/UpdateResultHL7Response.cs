/*
 * Response carrying an int code, a data string and a comment.
 */
namespace DoctorServer.Models.Response.LISforLab
{
    public class UpdateResultHL7Response
    {
        public int code { get; set; }
        public string data { get; set; }
        public string comment { get; set; }
    }
}
