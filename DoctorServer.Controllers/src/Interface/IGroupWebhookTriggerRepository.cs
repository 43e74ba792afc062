/*
 * Declares adding GroupWebhookTrigger records and finding them by reference id, with an optional
 * second reference string that defaults to null.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface IGroupWebhookTriggerRepository
    {
        bool AddWebhookTrigger(GroupWebhookTrigger webhookTrigger);

        List<GroupWebhookTrigger> FindByReference(ObjectId referenceId, string otherReferenceId = null);
    }
}
