/*
 * Carries a single currentUser string.
 */
namespace DoctorServer.Models.Response
{
    public class WebhookOtherData
    {
        public string currentUser { get; set; }
    }
}
