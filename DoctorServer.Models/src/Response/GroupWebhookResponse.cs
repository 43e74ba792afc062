/*
 * Plain data for one group webhook: its target url, its secret key and the list of event configs
 * it is set for.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class GroupWebhookResponse
    {
        public string Id { get; set; }

        public string GroupId { get; set; }

        public string Name { get; set; }

        public string Url { get; set; }

        public string SecretKey { get; set; }

        public List<WebhookEventConfig> Events { get; set; }
    }
}
