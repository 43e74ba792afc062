/*
 * Payloads that store an app push token with its OS. The PP variant inherits both required fields
 * and also requires UserId.
 */
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class SaveTokenAppRequest
    {
        [Required(ErrorMessage = "Token is required")]
        public string Token { get; set; }
        [Required(ErrorMessage = "Os is required")]
        public string Os { get; set; }
    }

    public class SaveTokenAppPPRequest : SaveTokenAppRequest
    {
        [Required(ErrorMessage = "UserId is required")]
        public string UserId { get; set; }
    }
}
