/*
 * Declares the contract for sub-clinical items attached to visits and for their results. Items are
 * added singly or in lists and read by visit, id, reference code, status or type. They can be
 * removed or restored with a sync status, and updated for price, discount, doctor and sync state.
 * Results are a second set of operations keyed by visit, item or result id. The scored text search
 * is the only asynchronous member.
 */
using DoctorServer.Models;
using DoctorServer.Models.Request;
using DoctorServer.Models.Response;
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DoctorServer.Controllers.Interface
{
   public interface ISubClinicalVisitRepository
    {
        /// <summary>
        /// Builds and stores one visit item from separate values instead of a prepared object.
        /// Price and orderNumber may be null, and createTime and syncStatus use the visit-utility
        /// and sync types.
        /// </summary>
        SubClinicalVisit AddSubClinicalToVisit(ObjectId visitId, ObjectId clinicalOrderId, ObjectId userId, string name, int amount, long? price,string executionPlace, SubClinicalVisitUtility createTime,string status,SubClinicalVisitSync syncStatus,string referenceID, string referenceSystem, int? orderNumber);
        SubClinicalVisit AddSubClinicalVisit(SubClinicalVisit subClinicalVisit);
        List<SubClinicalVisit> AddSubClinicalsVisit(List<SubClinicalVisit> subClinicalsVisit);
        List<SubClinicalVisit> GetByVisitId(ObjectId id);
        List<SubClinicalVisit> GetByVisitIds(List<ObjectId> visitIds);
        List<SubClinicalVisit> GetByVisitIdAndSubclincalId(ObjectId visitId, ObjectId subclincalId);
        List<SubClinicalVisit> GetByRefVisitId(ObjectId id,ObjectId refVisitId);
        List<SubClinicalVisit> GetByRefVisitIdAndStatus(ObjectId id, string refVisitId, bool status);
        List<SubClinicalVisit> GetByVisitIdAndStatus(ObjectId id, bool isDeleted);
        List<SubClinicalVisit> GetNotSyncByVisitId(ObjectId id,bool status);
        List<SubClinicalVisit> GetByVisitIdStatusAndCreateTime(ObjectId id, bool status, SubClinicalVisitSync syncStatus, SubClinicalVisitUtility createTime);
        List<SubClinicalVisit> GetByVisitIdAndType(ObjectId id, SubClinicalType? type);
        /// <summary>
        /// RemoveSubClinicalToVisit has two overloads. This one takes a single item plus the sync
        /// status to record, while the overload taking only a visit id has no status argument.
        /// </summary>
        bool RemoveSubClinicalToVisit(SubClinicalVisit clinicalVisit, SubClinicalVisitSync status);
        bool RevertRemoveSubClinicalToVisit(SubClinicalVisit clinicalVisit, SubClinicalVisitSync status);
        bool RemoveSubClinicalToVisit(ObjectId visitId);
        bool RemoveSubClinicalResultToVisit(ObjectId visitId);
        bool RemoveSubClinicalResultBySubClinicalVS(ObjectId SubClinicalVisitId);
        bool RemoveSubClinicalToVisitBySubClinicalId(ObjectId subClinicalId, ObjectId visitId,SubClinicalVisitSync status);
        SubClinicalVisit GetById(ObjectId id);
        List<SubClinicalVisit> GetByIds(List<ObjectId> id);
        List<SubClinicalVisit> GetByIdsNotDeleted(List<ObjectId> id);
        SubClinicalVisit GetByIdAndDeleted(ObjectId id);
        SubClinicalVisit GetByIdWithoutStatus(ObjectId id);
        /// <summary>
        /// Returns nothing, so callers get no signal of whether the rollback took effect.
        /// </summary>
        void RollbackStatus(SubClinicalVisit subClinicalVisit);
        string AddSubClinicalResult(SubClinicalResult result);
        List<SubClinicalResult> AddListSubClinicalResult(List<SubClinicalResult> results);
        List<SubClinicalResult> GetSubClinicalResult(ObjectId visitId);
        SubClinicalResult GetSubClinicalResultById(ObjectId id);
        SubClinicalResult GetSubClinicalResultBySubclinicalVSId(ObjectId subclinicalVSId);
        List<SubClinicalResult> GetSubClinicalResultByVisitIds(List<ObjectId> VisitIds);
        SubClinicalVisit CheckExistByReferenceCode(string referenceID, string referenceSystem);
        SubClinicalVisit CheckExistAndInsertByReferenceCode(ObjectId visitId, ObjectId clinicalOrderId, ObjectId userId, string name, string referenceID, string referenceSystem);
        /// <summary>
        /// Takes an order id, a visit id and a PACS report id, and returns a string rather than a
        /// bool.
        /// </summary>
        string DeleteSubClinicalResult(ObjectId SubClinicalOrderId, ObjectId visitId, string ReportIdFromPacs);
        SubClinicalVisit GetSubClinicalToVisitBySubClinicalId(ObjectId SubClinicalOrderId, ObjectId visitId);
        /// <summary>
        /// Two UpdateSubClinicalVisit overloads: this one sets only the price and discount fields
        /// by id, and each may be null. The next overload writes a whole item.
        /// </summary>
        bool UpdateSubClinicalVisit(ObjectId subClinicalVisitId,long? price, long? discountAmount, int? discountPercent);
        bool UpdateSubClinicalVisit(SubClinicalVisit subClinicalVisit);
        bool UpdateDiscount(ObjectId id, long? discountAmount, int? discountPercent);
        bool UpdatePrice(string id, long? price, string excutionPlace, int? orderNumber);
        bool UpdateSyncWithAnotherSystem(ObjectId id, SubClinicalVisitSync syncStatus);
        bool UpdateDotor(ObjectId visitId, ObjectId doctorId, ObjectId oldDoctorId);
        /// <summary>
        /// The page of items comes back as the list, and the count comes back through the out
        /// parameter, which must be assigned on every return.
        /// </summary>
        List<SubClinicalVisit> FilterPush2Pacs(FilterPush2PacsRequest filter, out int toal);
        List<SubClinicalVisit> FilterUpdate2Pacs(FilterUpdate2PacsRequest filter);
        /// <summary>
        /// Searches result text with a score, then pages the matches with skip and take.
        /// </summary>
        Task<List<SearchScoreResponse>> GetVisitBySubClinicalResultText(string keyword, int score, int skip, int take);
    }
}
