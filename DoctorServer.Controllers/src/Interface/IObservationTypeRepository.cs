/*
 * Declares the storage contract for ObservationType records. It covers filtered lists that combine
 * a search text with id, name, code, category and data type, role-aware variants that also take
 * group and user ids, and lookups by id, code or code system. Single, bulk and status writes
 * complete it.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface IObservationTypeRepository
    {
        List<ObservationType> GetObservationTypes(string search, ObjectId id, string name, string OTcode, int category, int dataType);
        List<ObservationType> GetByGroup(ObjectId groupId, string search, ObjectId id, string name, string OTcode, int category, int dataType);
        List<ObservationType> GetObservationTypesByRole(ObjectId groupId, ObjectId userOnlineId, string search, ObjectId id, string name, string OTcode, int category, int dataType, bool? isDisabled = null);
        /// <summary>
        /// Paged variant of the role-based query: it takes the admin flags, take and skip, and
        /// reports the count through an int out parameter. isDisabled defaults to null, so callers
        /// may omit it.
        /// </summary>
        List<ObservationType> GetObservationTypesManagerByRole(ObjectId groupId, bool isAdminGroup, bool isSystemAdmin, ObjectId userOnlineId, string search, ObjectId id, string name, string OTcode, int category, int dataType, int take, int skip, out int total, bool? isDisabled = null);

        List<ObservationType> GetObservationTypeByIds(List<ObjectId> Ids);

        List<ObservationType> GetObservationTypesForForm(ObjectId groupId, ObjectId userId, string keyword, int category, int dataType);

        List<ObservationType> GetObservationTypesByOTCodes(List<string> codes);

        ObservationType GetObservationTypeById(ObjectId Id);

        List<OTOrder> GetListOTOrderByGroupId(ObjectId Id);

        bool AddObservationType(ObservationType item);

        bool EditObservationType(ObservationType item);

        bool RemoveObservationType(ObjectId Id);

        ObservationType GetObservationTypeBySystemAndCode(string codeSysem, string code);

        ObservationType GetObservationTypeByOTCode(string otCode);

        /// <summary>
        /// Returns an ObservationType rather than a flag. Its parameters carry the name, category,
        /// data type, creator, privacy use and reference system, not just the lookup code.
        /// </summary>
        ObservationType CheckExistAndInsertByReferenceCode(string name, string OTCode, DoctorServer.Models.Utility.ObservationCategory observationCategory, DataType dataType, ObjectId CreatorId, PrivacyUse privacyUse, string referenceSystem);

        bool AddManyObservationType(List<ObservationType> lstItem);

        bool UpdateStatus(ObjectId id, bool disabled);

    }
}
