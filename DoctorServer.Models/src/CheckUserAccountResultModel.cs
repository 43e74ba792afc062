/*
 * Result of an account check: a numeric code and a message, plus the account's id, user name and
 * email under lowercase property names.
 */
namespace DoctorServer.Models
{
    public class CheckUserAccountResultModel
    {
        public int code { get; set; }
        public string message { get; set; }
        public string id { get; set; }
        public string username { get; set; }
        public string email { get; set; }
    }
}
