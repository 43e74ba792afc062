/*
 * Request body for one webhook of a group: its id, name, secret key, target URL and a list of
 * WebhookEventConfig entries.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class GroupWebhookRequest
    {
        public string Id {get; set;}
        public string GroupId { get; set; }
        public string Name { get; set; }
        public string SecretKey { get; set; }
        public string Url { get; set; }
        public List<WebhookEventConfig> Events { get; set; }
    }
}
