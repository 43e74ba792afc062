/*
 * Pairs an event name with a flag that says whether that event is active.
 */
using MongoDB.Bson;

namespace DoctorServer.Models
{
    public class WebhookEventConfig
    {
        public string EventName { get; set; }

        public bool EventActive { get; set; }
    }
}
