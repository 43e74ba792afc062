/*
 * Declares per-user HisObservationDraft storage. It can save a draft, fetch all drafts of a record
 * or one by form element, check existence for a form, and delete by user and record.
 */
using MongoDB.Bson;
using System.Collections.Generic;
using DoctorServer.Models;

namespace DoctorServer.Controllers.Interface
{
    public interface IHisObservationDraftRepository
    {
        bool SaveDraft(HisObservationDraft hisObservationDraft);

        List<HisObservationDraft> GetDraftByRecordIdAndUserId(ObjectId UserId, ObjectId RecorId);

        HisObservationDraft GetOneDraftByRecordIdUserIdAndFEID(ObjectId UserId, ObjectId RecorId, ObjectId FormElementId);

        bool ExistDraft(ObjectId UserId, ObjectId FormId);

        bool DeleteDraft(ObjectId UserId, ObjectId RecorId);
    }
}
