/*
 * Stores and queries sub-clinical orders attached to visits, and their results, in MongoDB through
 * the single DatabaseContext held in _context. Records are rarely removed. Deletion sets IsDeleted
 * and ModifiedDate, and some removals first copy Status into OldStatus so that a later revert or
 * rollback can restore it. Adding orders also raises a per-order usage counter in
 * SubClinicalOrderFrequencyUses through UpdateFrequencyUse. Each result is keyed by its
 * sub-clinical visit, so AddSubClinicalResult updates an existing result instead of adding a
 * second one. A text-search method ranks results by MongoDB text score to find matching visits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Utility;
using static DoctorServer.Utilities.Constants;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using System.Configuration;
using log4net;
using DoctorServer.Models.Request;
using DoctorServer.Models.Response;

namespace DoctorServer.Controllers.Repository
{
    /// <summary>
    /// Most write methods return true no matter what the database reports. Only UpdateDotor returns
    /// a value based on the update result.
    /// </summary>
    public class SubClinicalVisitRepository: ISubClinicalVisitRepository
    {
        /// <summary>
        /// Shared by every method and set only in the constructor that runs.
        /// </summary>
        private readonly DatabaseContext _context;
        /// <summary>
        /// Builds the context from the AppSettings options passed in.
        /// </summary>
        public SubClinicalVisitRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }

        /// <summary>
        /// Reads the connection string and database name from the application configuration.
        /// _context is assigned only when both keys are present.
        /// </summary>
        public SubClinicalVisitRepository()
        {
            if(ConfigurationManager.AppSettings["MongoConnectionString"] != null && ConfigurationManager.AppSettings["MongoDatabase"] != null)
            {
                _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), ConfigurationManager.AppSettings["MongoDatabase"].ToString());
            }
        }

        /// <summary>
        /// Looks up the order catalog entry to copy its Type, and the user to copy its Username as
        /// CreatorName (null when no user matches). It then builds a new non-deleted record with a
        /// fresh ObjectId and the current local time, raises the order's usage counter by one,
        /// inserts the record and returns the in-memory object.
        /// </summary>
        public SubClinicalVisit AddSubClinicalToVisit(ObjectId visitId, ObjectId clinicalOrderId, ObjectId userId, string name,
             int amount,long? price,string ExecutionPlace, SubClinicalVisitUtility createTime,  string status,SubClinicalVisitSync syncStatus,string referenceID,string referenceSystem,int? orderNumber)
        {
            var clinicalOrder = _context.SubClinicalOrders.AsQueryable().Where(t => t.Id == clinicalOrderId).FirstOrDefault();
            var user = _context.Users.AsQueryable().Where(en => en.Id == userId).FirstOrDefault();
            SubClinicalVisit subClinicalVisit = new SubClinicalVisit
            {
                Id = ObjectId.GenerateNewId(),
                VisitId = visitId,
                SubClinicalOrderId = clinicalOrderId,
                Type = clinicalOrder.Type,
                DoctorId = userId,
                CreatorName = user?.Username,
                CreatedDate = DateTime.Now,
                Name = name,
                IsDeleted = false,
                Amount= amount,
                Price= price,
                ExecutionPlace=ExecutionPlace,
                NumberOrder=orderNumber,
                SyncStatus = syncStatus,
                Status= status,
                CreateTime = createTime,
                ReferenceID=referenceID,
                ReferenceSystem=referenceSystem
            };
            // The counter is updated before the insert runs, so the two writes happen in that
            // order as separate calls.
            UpdateFrequencyUse(clinicalOrderId, clinicalOrder.Type);
            _context.SubClinicalVisits.InsertOne(subClinicalVisit);

            return subClinicalVisit;
        }

        /// <summary>
        /// Keeps one counter document per sub-clinical order. If one exists, its Count is set to
        /// the value just read plus count, so a stored 4 with count 3 becomes 7. Otherwise a new
        /// document starts at count and carries the given type. The read and the write are separate
        /// calls, so the new value is computed here and not by the server.
        /// </summary>
        void UpdateFrequencyUse(ObjectId subId, SubClinicalType? type, int count = 1)
        {
            var data = _context.SubClinicalOrderFrequencyUses.AsQueryable().Where(en => en.SubClinicalOrderId == subId).FirstOrDefault();
            if (data != null)
            {
                var udQuery = Builders<SubClinicalOrderFrequencyUse>.Update.Set(t => t.Count, data.Count + count);
                _context.SubClinicalOrderFrequencyUses.UpdateOne(t => t.SubClinicalOrderId == subId, udQuery);
            }
            else
            {
                var newData = new SubClinicalOrderFrequencyUse { SubClinicalOrderId = subId, Type = type, Count = count };
                _context.SubClinicalOrderFrequencyUses.InsertOne(newData);
            }
        }

        /// <summary>
        /// Soft-deletes one record. The Status of the passed object is saved to OldStatus, Status
        /// becomes the CA status, and the caller's sync state is stored.
        /// RevertRemoveSubClinicalToVisit depends on that saved OldStatus.
        /// </summary>
        public bool RemoveSubClinicalToVisit(SubClinicalVisit clinicalVisit, SubClinicalVisitSync status)
        {
            var removeQuery = Builders<SubClinicalVisit>.Update.Set(t => t.OldStatus, clinicalVisit.Status).Set(t => t.Status, SubclinicalVisitHL7Status.CA).Set(t => t.IsDeleted, true).Set(t => t.SyncStatus, status).Set(t => t.ModifiedDate, DateTime.Now) ; 

            _context.SubClinicalVisits.UpdateOne(t => t.Id == clinicalVisit.Id, removeQuery);

            return true;
        }
        /// <summary>
        /// Undoes RemoveSubClinicalToVisit. The restored Status comes from the passed object's
        /// OldStatus, not from the database, so the caller should pass the record as read after the
        /// removal. OldStatus is then set to CA, so the pair can be swapped back again.
        /// </summary>
        public bool RevertRemoveSubClinicalToVisit(SubClinicalVisit clinicalVisit, SubClinicalVisitSync status)
        {
            var removeQuery = Builders<SubClinicalVisit>.Update.Set(t => t.OldStatus, SubclinicalVisitHL7Status.CA).Set(t => t.Status, clinicalVisit.OldStatus).Set(t => t.IsDeleted ,false).Set(t => t.SyncStatus, status).Set(t => t.ModifiedDate, DateTime.Now);
            _context.SubClinicalVisits.UpdateOne(t => t.Id == clinicalVisit.Id, removeQuery);

            return true;
        }

        /// <summary>
        /// Soft-deletes every record on the visit at once. Unlike the single-record overload, it
        /// leaves Status, OldStatus and SyncStatus unchanged.
        /// </summary>
        public bool RemoveSubClinicalToVisit(ObjectId visitId)
        {
            var removeQuery = Builders<SubClinicalVisit>.Update.Set(t => t.IsDeleted, true).Set(t => t.ModifiedDate, DateTime.Now);

            _context.SubClinicalVisits.UpdateMany(t => t.VisitId == visitId, removeQuery);

            return true;
        }

        /// <summary>
        /// Soft-deletes all results of the visit in one UpdateMany.
        /// </summary>
        public bool RemoveSubClinicalResultToVisit(ObjectId visitId)
        {
            var removeQuery = Builders<SubClinicalResult>.Update.Set(t => t.IsDeleted, true).Set(t => t.ModifiedDate, DateTime.Now);

            _context.SubClinicalResults.UpdateMany(t => t.VisitId == visitId, removeQuery);

            return true;
        }

        /// <summary>
        /// UpdateOne marks only the first result that matches the sub-clinical visit id.
        /// </summary>
        public bool RemoveSubClinicalResultBySubClinicalVS(ObjectId SubClinicalVisitId)
        {
            var removeQuery = Builders<SubClinicalResult>.Update.Set(t => t.IsDeleted, true).Set(t => t.ModifiedDate, DateTime.Now);

            _context.SubClinicalResults.UpdateOne(t => t.SubClinicalVisitId == SubClinicalVisitId, removeQuery);

            return true;
        }

        /// <summary>
        /// Returns active records only, meaning IsDeleted must be exactly false.
        /// </summary>
        public List<SubClinicalVisit> GetByVisitId(ObjectId id)
        {
            var data = _context.SubClinicalVisits.AsQueryable().Where(t => t.IsDeleted == false && t.VisitId == id).ToList();
            return data;
        }

        /// <summary>
        /// Same filter for many visits at once. An empty id list matches nothing and yields an
        /// empty list.
        /// </summary>
        public List<SubClinicalVisit> GetByVisitIds(List<ObjectId> visitIds)
        {
            var data = _context.SubClinicalVisits.AsQueryable().Where(t =>t.IsDeleted==false && visitIds.Contains(t.VisitId)).ToList();
            return data;
        }

        /// <summary>
        /// Returns deleted and active records alike.
        /// </summary>
        public List<SubClinicalVisit> GetByVisitIdAndSubclincalId(ObjectId id,ObjectId subclincalId)
        {
            var data = _context.SubClinicalVisits.AsQueryable().Where(t => t.VisitId == id && t.SubClinicalOrderId==subclincalId).ToList();
            return data;
        }
        
        /// <summary>
        /// Works in two steps. First it collects the ids of non-deleted visits that are either of
        /// the two ids, or that point to one of them through RefVisitId; RefVisitId is stored as a
        /// string, so it is compared with ToString(). Then it fetches the active sub-clinical
        /// records of all those visits.
        /// </summary>
        public List<SubClinicalVisit> GetByRefVisitId(ObjectId id,ObjectId refVisitId)
        {
            var visitIds = _context.Visits.AsQueryable().Where(en => en.IsDeleted == false
                    && (en.Id == id || en.Id == refVisitId
                    || en.RefVisitId == id.ToString() || en.RefVisitId == refVisitId.ToString())).Select(en => en.Id).ToList();
            var data = _context.SubClinicalVisits.AsQueryable().Where(t => visitIds.Contains(t.VisitId) && t.IsDeleted == false).ToList();
            return data;
        }

        /// <summary>
        /// Like GetByRefVisitId, but visits are not filtered by IsDeleted and refVisitId arrives as
        /// a string. status selects deleted (true) or active (false) sub-clinical records.
        /// </summary>
        public List<SubClinicalVisit> GetByRefVisitIdAndStatus(ObjectId id, string refVisitId,bool status)
        {
            var visitIds = new List<ObjectId>();
            if (!string.IsNullOrEmpty(refVisitId))
            {
                // ObjectId.Parse throws a FormatException for a non-empty string that is not a
                // valid 24-digit hex id.
                var refVisitObjId = ObjectId.Parse(refVisitId);
                visitIds = _context.Visits.AsQueryable().Where(en =>
                (en.Id == id || en.Id == refVisitObjId
                || en.RefVisitId == id.ToString() ||
                en.RefVisitId == refVisitId)).Select(en => en.Id).ToList();
            }
            else
            {

                // With no reference id, only the visit itself and visits whose RefVisitId names it
                // are included.
                visitIds = _context.Visits.AsQueryable().Where(en =>
                (en.Id == id
                || en.RefVisitId == id.ToString() )).Select(en => en.Id).ToList();
            }
            var data = _context.SubClinicalVisits.AsQueryable().Where(t => visitIds.Contains(t.VisitId) && t.IsDeleted == status).ToList();
            return data;
        }

        /// <summary>
        /// Returns null when the record is missing or soft-deleted.
        /// </summary>
        public SubClinicalVisit GetById(ObjectId id)
        {
            var data = _context.SubClinicalVisits.AsQueryable().Where(t => t.Id == id && t.IsDeleted != true).FirstOrDefault();
            return data;
        }

        /// <summary>
        /// Ignores IsDeleted, so soft-deleted records are returned too.
        /// </summary>
        public SubClinicalVisit GetByIdWithoutStatus(ObjectId id)
        {
            var data = _context.SubClinicalVisits.AsQueryable().Where(t => t.Id == id).FirstOrDefault();
            return data;
        }

        /// <summary>
        /// Upsert keyed on SubClinicalVisitId. With no existing result, the object is inserted and
        /// its id returned. Otherwise the stored result keeps its own id, each listed field is
        /// overwritten from the new object, and IsDeleted is reset to false, so a result resent
        /// after deletion becomes visible again.
        /// </summary>
        public string AddSubClinicalResult(SubClinicalResult result)
        {
            var oldResult = _context.SubClinicalResults.AsQueryable().Where(t => t.SubClinicalVisitId.Equals(result.SubClinicalVisitId)).FirstOrDefault();
            if (oldResult == null)
            {
                _context.SubClinicalResults.InsertOne(result);
                ILog log = LogManager.GetLogger("SubClinicalVisitRepository");
                log.Info("Thêm mới kết quả từ PACS");
                return result.Id.ToString();
            }
            else
            {
                var udQuery = Builders<SubClinicalResult>.Update
                   .Set(t => t.SubClinicalVisitId, result.SubClinicalVisitId)
                   .Set(t => t.VisitId, result.VisitId)
                   .Set(t => t.SubClinicalOrderId, result.SubClinicalOrderId)
                   .Set(t => t.KeyImages, result.KeyImages)
                   .Set(t => t.Reports, result.Reports)
                   .Set(t => t.Conlusion, result.Conlusion)
                   .Set(t => t.Description, result.Description)
                   .Set(t => t.ReadDoctor, result.ReadDoctor)
                   .Set(t => t.ReadDoctorId, result.ReadDoctorId)
                   .Set(t => t.Technician, result.Technician)
                   .Set(t => t.TechnicianId, result.TechnicianId)
                   .Set(t => t.PacsUrl, result.PacsUrl)
                   .Set(t => t.AppprovedDoctor, result.AppprovedDoctor)
                   .Set(t => t.AppprovedDoctorId, result.AppprovedDoctorId)
                   .Set(t => t.ReportIdFromPacs, result.ReportIdFromPacs)
                   .Set(t => t.IsDeleted, false)
                   .Set(t => t.ModifiedDate, DateTime.Now);
                // Updates by the stored result's id, not by SubClinicalVisitId.
                _context.SubClinicalResults.UpdateOne(t => t.Id == oldResult.Id, udQuery);
                ILog log = LogManager.GetLogger("SubClinicalVisitRepository");
                log.Info("Cập nhật lại kết quả");
                return oldResult.Id.ToString();
            }
        }

        /// <summary>
        /// Returns the active results of one visit.
        /// </summary>
        public List<SubClinicalResult> GetSubClinicalResult(ObjectId visitId)
        {
            var data = _context.SubClinicalResults.AsQueryable().Where(t =>t.VisitId==visitId && t.IsDeleted!=true).ToList();
            return data;
        }

        /// <summary>
        /// Neither this lookup nor the next one filters on IsDeleted.
        /// </summary>
        public SubClinicalResult GetSubClinicalResultById(ObjectId id)
        {
            var result = _context.SubClinicalResults.AsQueryable().Where(t => t.Id == id).FirstOrDefault();
            return result;
        }

        public SubClinicalResult GetSubClinicalResultBySubclinicalVSId(ObjectId subclinicalVSId)
        {
            var result = _context.SubClinicalResults.AsQueryable().Where(t => t.SubClinicalVisitId == subclinicalVSId).FirstOrDefault();
            return result;
        }

        /// <summary>
        /// If the query fails, the exception is logged at Fatal level and null is returned instead
        /// of a list, so callers must check for null as well as for an empty list.
        /// </summary>
        public List<SubClinicalResult> GetSubClinicalResultByVisitIds(List<ObjectId> VisitIds)
        {
            try
            {
                var data = _context.SubClinicalResults.AsQueryable().Where(t => VisitIds.Contains(t.VisitId)&& t.IsDeleted!=true).ToList();
                return data;
            }
            catch(Exception ex)
            {
                LogManager.GetLogger(typeof(SubClinicalVisitRepository)).Fatal(ex);
                return null;
            }
           
        }

        /// <summary>
        /// Finds a record by reference code within one reference system, ignoring case by
        /// upper-casing both sides. If none exists, it inserts a minimal record whose ReferenceID
        /// is stored upper-cased. The match ignores visitId and IsDeleted, so an existing record
        /// from another visit, or a deleted one, is returned as it is. Unlike the other add
        /// methods, it does not touch the usage counter.
        /// </summary>
        public SubClinicalVisit CheckExistAndInsertByReferenceCode(ObjectId visitId, ObjectId clinicalOrderId, ObjectId userId,
           string name,string referenceID,string referenceSystem)
        {
            // referenceID must be non-null, because ToUpper is called on it.
            var subClinical= _context.SubClinicalVisits.AsQueryable().Where(t => t.ReferenceID.ToUpper() ==referenceID.ToUpper() && t.ReferenceSystem==referenceSystem).FirstOrDefault();
            if(subClinical==null)
            {
                SubClinicalVisit subClinicalVisit = new SubClinicalVisit
                {
                    Id = ObjectId.GenerateNewId(),
                    VisitId = visitId,
                    SubClinicalOrderId = clinicalOrderId,
                    DoctorId = userId,
                    CreatedDate = DateTime.Now,
                    Name = name,
                    ReferenceID = referenceID.ToUpper(),
                    ReferenceSystem = referenceSystem
                };
                subClinical= subClinicalVisit;
                _context.SubClinicalVisits.InsertOne(subClinicalVisit);
            }
            return subClinical;
        }

        /// <summary>
        /// Same lookup as the method above, without the insert. Returns null when nothing matches.
        /// </summary>
        public SubClinicalVisit CheckExistByReferenceCode(string referenceID, string referenceSystem)
        {
            var subClinical = _context.SubClinicalVisits.AsQueryable().Where(t => t.ReferenceID.ToUpper() == referenceID.ToUpper() && t.ReferenceSystem == referenceSystem).FirstOrDefault();           
            return subClinical;
        }

        /// <summary>
        /// A null type means no type filter, so every active record of the visit is returned.
        /// </summary>
        public List<SubClinicalVisit> GetByVisitIdAndType(ObjectId id, SubClinicalType? type)
        {
            if(type is null)
            {
                return _context.SubClinicalVisits.AsQueryable().Where(t => t.VisitId == id && t.IsDeleted != true).ToList();
            }
            else
            {
                // The stored Type and the argument are compared as nullable integers.
                return _context.SubClinicalVisits.AsQueryable().Where(t => t.VisitId == id && (int?)t.Type == (int?)type && t.IsDeleted != true).ToList();
            }           
        }

        /// <summary>
        /// Soft-deletes every record of the order on the visit, including ones already deleted, and
        /// stamps the given sync state. Status and OldStatus are left unchanged.
        /// </summary>
        public bool RemoveSubClinicalToVisitBySubClinicalId(ObjectId subClinicalId,ObjectId visitId, SubClinicalVisitSync status)
        {
            var clinicalVisit = _context.SubClinicalVisits.AsQueryable().Where(t => t.VisitId == visitId && t.SubClinicalOrderId == subClinicalId).ToList();
            foreach (var oldData in clinicalVisit)
            {
                // Each record is updated separately by its own id.
                if (oldData != null)
                {

                    var removeQuery = Builders<SubClinicalVisit>.Update.Set(t => t.IsDeleted, true).Set(t => t.SyncStatus, status).Set(t => t.ModifiedDate, DateTime.Now);
                    _context.SubClinicalVisits.UpdateOne(t => t.Id == oldData.Id, removeQuery);
                }
            }          
            
            return true;
        }

        /// <summary>
        /// Soft-deletes the result that matches the order, the visit and the PACS report id
        /// together. Returns that result's id, or an empty string when nothing matched.
        /// </summary>
        public string DeleteSubClinicalResult(ObjectId SubClinicalOrderId, ObjectId visitId, string ReportIdFromPacs)
        {
            var oldResult = _context.SubClinicalResults.AsQueryable().Where(t => t.SubClinicalOrderId.Equals(SubClinicalOrderId) && t.VisitId.Equals(visitId) &&
                t.ReportIdFromPacs.Equals(ReportIdFromPacs)).FirstOrDefault();
            if (oldResult != null)
            {
                var udQuery = Builders<SubClinicalResult>.Update.Set(t => t.IsDeleted, true).Set(t => t.ModifiedDate, DateTime.Now);
                _context.SubClinicalResults.UpdateOne(t => t.Id == oldResult.Id, udQuery);

                ILog log = LogManager.GetLogger("SubClinicalVisitRepository");
                log.Info("Hủy kết quả từ PACS");
                return oldResult.Id.ToString();
            }
            return "";
        }

        /// <summary>
        /// When several active records exist for the same order on a visit, the most recently
        /// created one is returned.
        /// </summary>
        public SubClinicalVisit GetSubClinicalToVisitBySubClinicalId(ObjectId SubClinicalOrderId, ObjectId visitId)
        {
            var data = _context.SubClinicalVisits.AsQueryable().Where(t => t.VisitId == visitId && t.SubClinicalOrderId == SubClinicalOrderId && t.IsDeleted==false).OrderByDescending(t=>t.CreatedDate).FirstOrDefault();
            return data;
        }

        /// <summary>
        /// Changes only what was supplied: a non-null price, and the discount pair when either part
        /// is non-null. In that case both parts are written, so a null part clears the stored
        /// value. The loaded record is patched in memory first, so the Discount total is computed
        /// from the merged values. If the record does not exist, nothing is written.
        /// </summary>
        public bool UpdateSubClinicalVisit(ObjectId id, long? price, long? discountAmount, int? discountPercent)
        {
            var udQuery = Builders<SubClinicalVisit>.Update;

            List<UpdateDefinition<SubClinicalVisit>> updates = new List<UpdateDefinition<SubClinicalVisit>>();

            var result = _context.SubClinicalVisits.AsQueryable().Where(en => en.Id == id).FirstOrDefault();
            if (result != null)
            {
                bool hasOperation = false;
                if (price != null)
                {
                    hasOperation = true;
                    result.Price = price;
                    updates.Add(udQuery.Set(t => t.Price, price));
                }
                if (discountAmount != null || discountPercent!=null)
                {
                    hasOperation = true;
                    result.DiscountAmount = discountAmount;
                    result.DiscountPercent = discountPercent;
                    updates.Add(udQuery.Set(t => t.DiscountAmount, discountAmount)
                        .Set(t => t.DiscountPercent, discountPercent));
                }
                // Discount is recomputed only when an input changed something and a discount
                // amount or percent is still present after the merge.
                if (hasOperation && (result.DiscountAmount != null || result.DiscountPercent != null))
                {
                    // A positive DiscountAmount takes precedence. Otherwise the discount is Amount
                    // × DiscountPercent × Price / 100 in integer arithmetic, truncated. For Amount
                    // 2, 10 percent and Price 50000: 2 × 10 × 50000 / 100 = 10000. For Amount 1,
                    // 15 percent and Price 999: 14985 / 100 = 149.
                    long percentDiscount = result.DiscountAmount != null && result.DiscountAmount > 0
                        ? result.DiscountAmount.Value
                        : ((result.Amount * result.DiscountPercent.Value) * result.Price.Value / 100);
                    updates.Add(udQuery.Set(t => t.Discount, percentDiscount));
                }
            }
            if (updates.Count > 0)
            {
                // All collected pieces are sent as one combined update in a single UpdateOne.
                UpdateDefinition<SubClinicalVisit> definition = udQuery.Combine(updates);
                _context.SubClinicalVisits.UpdateOne(t => t.Id == id, definition);
            }
            return true;
        }
        
        /// <summary>
        /// Overwrites each listed field from the passed object, including nulls and defaults, so
        /// the object must carry the full current state. Fields not listed, such as VisitId,
        /// CreatedDate and OldStatus, keep their stored values, and ModifiedDate is not set.
        /// </summary>
        public bool UpdateSubClinicalVisit(SubClinicalVisit subClinicalVisit)
        {
            var udQuery = Builders<SubClinicalVisit>.Update.Set(t => t.Amount, subClinicalVisit.Amount)
                .Set(t => t.Discount, subClinicalVisit.Discount)
                .Set(t => t.DiscountAmount, subClinicalVisit.DiscountAmount)
                .Set(t => t.DiscountPercent, subClinicalVisit.DiscountPercent)
                .Set(t => t.DoctorId, subClinicalVisit.DoctorId)
                .Set(t => t.Name, subClinicalVisit.Name)
                .Set(t => t.Price, subClinicalVisit.Price)
                .Set(t => t.ReferenceSystem, subClinicalVisit.ReferenceSystem)
                .Set(t => t.ReferenceID, subClinicalVisit.ReferenceID)
                .Set(t => t.SyncStatus, subClinicalVisit.SyncStatus)
                .Set(t => t.Status, subClinicalVisit.Status)
                .Set(t => t.IsDeleted, subClinicalVisit.IsDeleted)
                .Set(t => t.Push2Pacs, subClinicalVisit.Push2Pacs)
                .Set(t => t.IsMap, subClinicalVisit.IsMap);


            _context.SubClinicalVisits.UpdateOne(t => t.Id == subClinicalVisit.Id, udQuery);


            return true;
        }

        /// <summary>
        /// Writes only the two discount inputs. The stored Discount total is not recomputed, unlike
        /// in the first UpdateSubClinicalVisit overload.
        /// </summary>
        public bool UpdateDiscount(ObjectId id, long? discountAmount, int? discountPercent)
        {
            var udQuery = Builders<SubClinicalVisit>.Update
                .Set(t => t.DiscountAmount, discountAmount)
                .Set(t => t.DiscountPercent, discountPercent);

            _context.SubClinicalVisits.UpdateOne(t => t.Id == id, udQuery);

            return true;
        }

        /// <summary>
        /// id is parsed with ObjectId.Parse, which throws a FormatException for an invalid string.
        /// The three fields are written as given, so a null price or order number clears the stored
        /// value.
        /// </summary>
        public bool UpdatePrice(string id, long? price, string excutionPlace, int? orderNumber)
        {
            ObjectId objectId = ObjectId.Parse(id);
            var udQuery = Builders<SubClinicalVisit>.Update.Set(t => t.Price, price)
                .Set(t => t.ExecutionPlace, excutionPlace)
                .Set(t => t.NumberOrder, orderNumber);
            _context.SubClinicalVisits.UpdateOne(t => t.Id == objectId, udQuery);

            return true;
        }

        /// <summary>
        /// Counterpart of GetById: returns the record only while it is soft-deleted.
        /// </summary>
        public SubClinicalVisit GetByIdAndDeleted(ObjectId id)
        {
            var data = _context.SubClinicalVisits.AsQueryable().Where(t => t.Id == id && t.IsDeleted == true).FirstOrDefault();
            return data;

        }

        /// <summary>
        /// Acts on the sub-clinical visit record with the given id. It reads the record, clears
        /// IsDeleted and restores Status from the OldStatus stored in the database. SyncStatus and
        /// OldStatus are not changed, and nothing happens when the id is not found.
        /// </summary>
        public void RevertDeleteSubClinicalResult(ObjectId SubClinicalVisitId, ObjectId visitId)
        {
            var oldResult = _context.SubClinicalVisits.AsQueryable().Where(t => t.Id.Equals(SubClinicalVisitId)).FirstOrDefault();
            if (oldResult != null)
            {
                var udQuery = Builders<SubClinicalVisit>.Update.Set(t => t.IsDeleted, false).Set(t => t.Status, oldResult.OldStatus).Set(t => t.ModifiedDate, DateTime.Now);
                _context.SubClinicalVisits.UpdateOne(t => t.Id == oldResult.Id, udQuery);

                ILog log = LogManager.GetLogger("SubClinicalVisitRepository");
                log.Info("Cancel delete order");
            }
        }

        /// <summary>
        /// Records the sync state and sets ModifiedDate. Returns true whether or not a record
        /// matched.
        /// </summary>
        public bool UpdateSyncWithAnotherSystem(ObjectId id,SubClinicalVisitSync syncStatus)
        {
            var udQuery = Builders<SubClinicalVisit>.Update.Set(t => t.SyncStatus, syncStatus).Set(t => t.ModifiedDate, DateTime.Now); 


            _context.SubClinicalVisits.UpdateOne(t => t.Id == id, udQuery);


            return true;
        }

        /// <summary>
        /// status true selects deleted records; false selects active ones.
        /// </summary>
        public List<SubClinicalVisit> GetByVisitIdAndStatus(ObjectId id, bool status)
        {
            var data = _context.SubClinicalVisits.AsQueryable().Where(t => t.VisitId == id && t.IsDeleted == status).ToList();
            return data;
        }

        /// <summary>
        /// Adds exact matches on sync state and creation stage. Both are compared as nullable
        /// integers, so the enum fields match by their numeric values.
        /// </summary>
        public List<SubClinicalVisit> GetByVisitIdStatusAndCreateTime(ObjectId id, bool status, SubClinicalVisitSync syncStatus, SubClinicalVisitUtility createTime)
        {
            var data = _context.SubClinicalVisits.AsQueryable().Where(t => t.VisitId == id
            && t.IsDeleted == status && (Nullable<int>)t.SyncStatus == (Nullable<int>)syncStatus 
            && (Nullable<int>)t.CreateTime == (Nullable<int>)createTime).ToList();
            return data;
        }

        /// <summary>
        /// Includes soft-deleted records. Ids that are not found are simply absent from the list.
        /// </summary>
        public List<SubClinicalVisit> GetByIds(List<ObjectId> ids)
        {
            var data = _context.SubClinicalVisits.AsQueryable().Where(t => ids.Contains(t.Id));
            return data.ToList();
        }

        /// <summary>
        /// Same as GetByIds, but only records whose IsDeleted is false.
        /// </summary>
        public List<SubClinicalVisit> GetByIdsNotDeleted(List<ObjectId> ids)
        {
            var data = _context.SubClinicalVisits.AsQueryable().Where(t => ids.Contains(t.Id) && t.IsDeleted==false);
            return data.ToList();
        }

        public List<SubClinicalVisit> GetNotSyncByVisitId(ObjectId id, bool status )
        {
            // Records already marked Sync are left out. The status argument selects
            // deleted or active records.
            var data = _context.SubClinicalVisits.AsQueryable().Where(t => t.VisitId == id && t.IsDeleted == status && t.SyncStatus != SubClinicalVisitSync.Sync).ToList();
            return data;
        }


        /// <summary>
        /// Inserts the caller's object as given, then adds one use to its order's counter. Unlike
        /// AddSubClinicalToVisit, the Type comes from the object and not from the order catalog.
        /// </summary>
        public SubClinicalVisit AddSubClinicalVisit(SubClinicalVisit subClinicalVisit)
        {
            _context.SubClinicalVisits.InsertOne(subClinicalVisit);
            UpdateFrequencyUse(subClinicalVisit.SubClinicalOrderId, subClinicalVisit.Type);
            return subClinicalVisit;
        }

        /// <summary>
        /// Inserts the whole list in one call. The counter of the first record's order is raised by
        /// the list's length, so the records are expected to share that order and type. An empty
        /// list makes First throw an InvalidOperationException before anything is written.
        /// </summary>
        public List<SubClinicalVisit> AddSubClinicalsVisit(List<SubClinicalVisit> subClinicalsVisit)
        {
            
            var first = subClinicalsVisit.First();
            _context.SubClinicalVisits.InsertMany(subClinicalsVisit);
            UpdateFrequencyUse(first.SubClinicalOrderId, first.Type, subClinicalsVisit.Count);
            return subClinicalsVisit;
        }

        /// <summary>
        /// Inserts every result as given, without the per-visit upsert check that
        /// AddSubClinicalResult performs.
        /// </summary>
        public List<SubClinicalResult> AddListSubClinicalResult(List<SubClinicalResult> results)
        {
            _context.SubClinicalResults.InsertMany(results);
            return results;
        }

        /// <summary>
        /// Sets Status back to the OldStatus carried by the passed object. OldStatus itself is
        /// kept.
        /// </summary>
        public void RollbackStatus(SubClinicalVisit subClinicalVisit)
        {
            var udQuery = Builders<SubClinicalVisit>.Update.Set(t => t.Status, subClinicalVisit.OldStatus).Set(t => t.ModifiedDate, DateTime.Now); 
            _context.SubClinicalVisits.UpdateOne(t => t.Id == subClinicalVisit.Id, udQuery);
        }

        /// <summary>
        /// Moves every record of the visit that belongs to oldDoctorId over to doctorId. Returns
        /// true only when the server acknowledged the write and at least one record changed, so
        /// false also covers the case where no record had the old doctor.
        /// </summary>
        public bool UpdateDotor(ObjectId visitId, ObjectId doctorId, ObjectId oldDoctorId)
        {
            try
            {
                var udQuery = Builders<SubClinicalVisit>.Update.Set(s => s.DoctorId, doctorId);
                UpdateResult updateStatus = _context.SubClinicalVisits.UpdateMany(t => t.VisitId == visitId && t.DoctorId == oldDoctorId, udQuery);
                return updateStatus.IsAcknowledged && updateStatus.ModifiedCount > 0;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Pages through active records whose ReferenceSystem is PMRPACS. Each filter applies only
        /// when set: empty text, ObjectId.Empty or null means no restriction. Name and CreatorName
        /// match case-insensitive substrings. FromDate is inclusive and ToDate is exclusive.
        /// </summary>
        public List<SubClinicalVisit> FilterPush2Pacs(FilterPush2PacsRequest filter, out int toal)
        {
            var query = _context.SubClinicalVisits.AsQueryable().Where(t=>t.IsDeleted!=true &&t.ReferenceSystem== "PMRPACS");
            if(!String.IsNullOrEmpty(filter.Name))
            {
                query = query.Where(t => t.Name.ToLower().Contains(filter.Name.ToLower()));
            }
            if(filter.DoctorId!=ObjectId.Empty)
            {
                query = query.Where(t => t.DoctorId == filter.DoctorId);
            }
            if (!String.IsNullOrEmpty(filter.CreatorName))
            {
                query = query.Where(t => t.CreatorName.ToLower().Contains(filter.CreatorName.ToLower()));
            }
            if (filter.FromDate != null )
            {
                query = query.Where(t => t.CreatedDate >= filter.FromDate);
            }
            if (filter.ToDate != null)
            {
                query = query.Where(t => t.CreatedDate < filter.ToDate);
            }
            if (filter.Push2Pacs != null)
            {
                query = query.Where(t => t.Push2Pacs == filter.Push2Pacs);
            }
            // The total is counted on the filtered query before paging. It therefore reports every
            // match, while the returned list holds at most Take records, newest first.
            toal = query.Count();
            return query.OrderByDescending(t => t.CreatedDate).Skip(filter.Skip).Take(filter.Take).ToList();
        }

        /// <summary>
        /// Returns active PMRPACS records whose Status is SC or IP, optionally narrowed to one
        /// visit. ObjectId.Empty means all visits.
        /// </summary>
        public List<SubClinicalVisit> FilterUpdate2Pacs(FilterUpdate2PacsRequest filter)
        {
            var query = _context.SubClinicalVisits.AsQueryable().Where(t => t.IsDeleted != true && t.ReferenceSystem == "PMRPACS" && (t.Status=="SC"|| t.Status == "IP"));

            if (filter.VisitId != ObjectId.Empty)
            {
                query = query.Where(t => t.VisitId==filter.VisitId);
            }

            return query.ToList();
            

        } 
         
        /// <summary>
        /// Runs a MongoDB text search over the SubClinicalResult collection. It returns the visit
        /// ids of matching results whose IsDeleted is false, with their text scores, highest score
        /// first.
        /// </summary>
        public async Task<List<SearchScoreResponse>> GetVisitBySubClinicalResultText(string keyword,int score,int skip,int take)
        {
            // Each space-separated word is wrapped in double quotes before searching, so the
            // keyword chest pain becomes "chest" "pain".
            var keys = keyword.Split(' ');
            var key = string.Empty;
            foreach(var k in keys)
            {
                key += "\"" + k + "\" ";
            }
            key = key.Trim();
            keyword = key;
            var aggregate = _context.GetCollection("SubClinicalResult").Aggregate();
            var filter = Builders<BsonDocument>.Filter.Text(keyword,new TextSearchOptions { CaseSensitive =false });
            var filterDelete = Builders<BsonDocument>.Filter.Eq("IsDeleted", false);
            var combine = Builders<BsonDocument>.Filter.And(filter, filterDelete);
            var lstResult = new List<SearchScoreResponse>();
            // The projection keeps VisitId and the computed textScore as score. _id is kept by
            // default, so each document holds _id, VisitId and score in that order. Only documents
            // scoring strictly above score pass the second match.
            var scoredDocuments = aggregate.Match(combine)
                .Project(new BsonDocument { { "VisitId", 1 }, { "score", new BsonDocument { { "$meta", "textScore" } } } })
                .Match(new BsonDocument { { "score", new BsonDocument { { "$gt", score } } } })
                .Sort(new BsonDocument { { "score", -1 }, { "ModifiedDate", -1 } })
                .ToList();
            foreach (var visit in scoredDocuments.ToList())
            {
                var item = new SearchScoreResponse();
                // Element 1 is VisitId and element 2 is score, following the projection order
                // above.
                var id = (ObjectId)visit.GetElement(1).Value;
                item.Id = id;
                item.TextScore = (double)visit.GetElement(2).Value;
                lstResult.Add(item);
            }
            // Distinct uses SearchScoreResponse's own equality. Paging is applied only when take
            // is positive; otherwise every match is returned.
            if(take>0)
            {
                lstResult = lstResult.Distinct().Skip((int)skip).Take((int)take).ToList();
            }
            else
            {
                lstResult = lstResult.Distinct().ToList();
            }
            
            return lstResult;
        }
    }



}
