/*
 * Checks the running service in two xUnit facts that share the "stack" collection. The first
 * checks that the service subscribes to its channel and that stopping it deletes its lock file.
 * The second checks that a subclinical status message reaches a receiver registered as a group
 * webhook. The base constructor starts the service, so each test begins with it running.
 */
using System.IO;
using MongoDB.Bson;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DoctorServer.Tests.Service
{
    [Collection("stack")]
    public class StartAndStatusTests : ServiceJob
    {
        public StartAndStatusTests(Stack stack) : base(stack) { }

        [Fact]
        public void Started_service_listens_on_its_channel_and_a_stop_removes_its_lock()
        {
            Assert.True(Stack.Subscribers() >= 1);
            Stack.StopService();
            Assert.False(File.Exists(Stack.LockFile));
            Stack.StartService();
            Assert.True(Stack.Subscribers() >= 1);
        }

        [Fact]
        public void Subclinical_status_is_posted_to_the_HIS_webhook_with_the_api_key()
        {
            using var his = new Receiver();
            AddWebhook(his, "UpdateSubclinicalStatus");
            var subClinicalVisitId = ObjectId.GenerateNewId().ToString();

            Publish(1010, "UpdateSubclinicalStatus", subClinicalVisitId, "CM");

            var request = his.WaitFor(1)[0];
            var body = JObject.Parse(request.Body);
            Assert.Equal(subClinicalVisitId, (string)body["SubClinicalVisitId"]);
            Assert.Equal("CM", (string)body["Status"]);
            // The expected key is the configured API key, not the secret key that AddWebhook
            // stores on the webhook.
            Assert.Equal("local-hl7-api-key", request.ApiKey);
            Assert.Equal(200, Histories("UpdateSubclinicalStatus")[0].HTTPCode);
        }
    }
}
