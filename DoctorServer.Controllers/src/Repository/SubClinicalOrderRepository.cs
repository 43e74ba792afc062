/*
 * Stores, looks up and searches subclinical order records in a MongoDB collection reached through
 * one shared DatabaseContext, which both constructors build and every method reuses. Reads either
 * use the driver's Find or a LINQ queryable. A few searches run partly in memory after loading the
 * whole collection. Writes keep an accent-stripped UnsignName alongside Name so the keyword
 * searches can match text typed without diacritics. One combined search also queries the DPForm
 * collection and returns orders and forms as two separate lists of a shared response shape.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Response;
using DoctorServer.Utilities;
using log4net;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DoctorServer.Controllers.Repository
{
    public class SubClinicalOrderRepository : ISubClinicalOrderRepository
    {
        /// <summary>
        /// Created once per repository instance and shared by every method below; all reads and
        /// writes go through its collection properties.
        /// </summary>
        private readonly DatabaseContext _context;
        public SubClinicalOrderRepository(Microsoft.Extensions.Options.IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }

        /// <summary>
        /// Parameterless variant reads the connection string and database name from the
        /// application's configuration keys MongoConnectionString and MongoDatabase instead of
        /// injected settings.
        /// </summary>
        public SubClinicalOrderRepository()
        {
            _context = new DatabaseContext(System.Configuration.ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), System.Configuration.ConfigurationManager.AppSettings["MongoDatabase"].ToString());
        }

        public SubClinicalOrder GetById(string id)
        {
            // Three outcomes are possible: an empty SubClinicalOrder for an id that is not a valid
            // ObjectId, null when the query throws, and otherwise the match or null when no
            // document has that id.
            try
            {
                if (!Utilities.Utilities.ValidObjectId(id))
                {
                    return new SubClinicalOrder();
                }
                var objectId = ObjectId.Parse(id);
                return _context.SubClinicalOrders.Find(t => t.Id == objectId).FirstOrDefault();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public SubClinicalOrder GetByCodeMap(string codemap)
        {
            try
            {
                // A null or empty code yields an empty object rather than a query; an exception
                // yields null.
                if (string.IsNullOrEmpty(codemap))
                {
                    return new SubClinicalOrder();
                }
                return _context.SubClinicalOrders.Find(t => t.Code == codemap).FirstOrDefault();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true only when another record already uses the code, compared
        /// case-insensitively, so an edit that keeps a record's own code passes. Example: code
        /// "xr01" stored on id A; calling with "XR01" and A gives false, with "XR01" and B gives
        /// true, and an unused code gives false.
        /// </summary>
        public bool CheckExistByCode(string code, string id)
        {
            bool ischeckExist = false;
            SubClinicalOrder subCLinical = _context.SubClinicalOrders.Find(t => t.Code.ToLower() == code.ToLower()).FirstOrDefault();
            if (subCLinical == null)
            {
                ischeckExist = false;
            }
            else if (subCLinical.Id.ToString() != id)
            {
                ischeckExist = true;
            }
            else
            {
                ischeckExist = false;
            }
            return ischeckExist;
        }

        public async Task AddSubClinicalOrder(SubClinicalOrder item)
        {
            try
            {
                // UnsignName is filled before the insert so that the UnsignName-based keyword
                // searches can find the new record.
                item.UnsignName = Utilities.Utilities.ConvertStringTextToUnsign(item.Name);
                await _context.SubClinicalOrders.InsertOneAsync(item);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task AddManySubClinicalOrder(List<SubClinicalOrder> lstItem)
        {
            try
            {
                // The list is inserted as given; UnsignName is not computed here, so callers must
                // set it themselves if those searches should match.
                await _context.SubClinicalOrders.InsertManyAsync(lstItem);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool RemoveSubClinical(string id)
        {
            try
            {
                if (!Utilities.Utilities.ValidObjectId(id))
                {
                    return false;
                }
                var _id = ObjectId.Parse(id);
                // Succeeds only when the server acknowledged the delete and at least one document
                // was removed; an invalid id or an id with no match gives false.
                var result = _context.SubClinicalOrders.DeleteOne(Builders<SubClinicalOrder>.Filter.Eq("Id", _id));
                return result.IsAcknowledged && result.DeletedCount > 0;
            }
            catch (Exception ex)
            {
                // Exceptions are logged at Fatal level and turned into false, so callers cannot
                // tell a failure from a missing record.
                var logger = LogManager.GetLogger(typeof(SubClinicalOrderRepository));
                logger.Fatal(ex);
                return false;
            }
        }

        public IEnumerable<SubClinicalOrder> GetList()
        {
            try
            {
                // Descending Id puts generated ObjectIds roughly newest first, because an ObjectId
                // begins with its creation timestamp.
                return _context.SubClinicalOrders.AsQueryable().OrderByDescending(en => en.Id).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<bool> UpdateSubClinical(string id, SubClinicalOrder obj)
        {
            // An invalid id returns false before anything is computed or sent to the database.
            if (!Utilities.Utilities.ValidObjectId(id))
            {
                return false;
            }
            obj.UnsignName = Utilities.Utilities.ConvertStringTextToUnsign(obj.Name);
            var _id = ObjectId.Parse(id);
            var filter = Builders<SubClinicalOrder>.Filter.Eq(s => s.Id, _id);
            // Only the fields listed here are overwritten; any other field on the stored document
            // keeps its value.
            var update = Builders<SubClinicalOrder>
                                .Update.Set(t => t.ROSCategoryId, obj.ROSCategoryId)
                                .Set(t => t.Name, obj.Name)
                                .Set(t => t.ROS, obj.ROS)
                                .Set(t => t.Code, obj.Code)
                                .Set(t => t.OTCodes, obj.OTCodes)
                                .Set(t => t.ServiceCost, obj.ServiceCost)
                                .Set(t => t.InsuranceCost, obj.InsuranceCost)
                                .Set(t => t.Modality, obj.Modality)
                                .Set(t => t.Type, obj.Type)
                                .Set(t => t.IsActive, obj.IsActive)
                                 .Set(t => t.ListCodeMapSystem, obj.ListCodeMapSystem)
                                ;

            try
            {
                var result = await _context.SubClinicalOrders.UpdateOneAsync(filter, update);
                // ModifiedCount counts only real changes, so an update whose values all equal the
                // stored ones returns false even though the id matched.
                return result.IsAcknowledged && result.ModifiedCount > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<SubClinicalOrder> GetSubClinicalOrderByRosCateId(ObjectId id)
        {
            try
            {
                // Exact match on the category id; an unknown id gives an empty list.
                return _context.SubClinicalOrders.AsQueryable().Where(t => t.ROSCategoryId == id).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<SubClinicalOrder> GetSubClinicalOrderByType(SubClinicalType type)
        {
            try
            {
                return _context.SubClinicalOrders.AsQueryable().Where(t => t.Type == type).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Matches the keyword against name and code with accents removed and case ignored, plus
        /// against mapped codes of other systems. Results come back newest Id first.
        /// </summary>
        public List<SubClinicalOrder> SearchSubclinicalOrderByCodeAndName(string keyword)
        {
            keyword = Utilities.Utilities.ConvertStringTextToUnsign(keyword).ToLower();
            var subclinicalOrders = _context.SubClinicalOrders.AsQueryable().OrderByDescending(en => en.Id);
            List<SubClinicalOrder> searchByName = new List<SubClinicalOrder>();
            // This loop enumerates the whole collection in memory; null names or codes become
            // empty strings so Contains does not fail on them.
            foreach (var item in subclinicalOrders)
            {
                var subclinicalName = new SubClinicalOrder
                {
                    Name = item.Name == null ? "" : Utilities.Utilities.ConvertStringTextToUnsign(item.Name).ToLower(),
                    Code = item.Code == null ? "" : Utilities.Utilities.ConvertStringTextToUnsign(item.Code).ToLower(),
                };
                // Substring match, so the keyword "xq" matches a code such as "XQ-01" once both
                // are normalised.
                if (subclinicalName.Code.Contains(keyword) || subclinicalName.Name.Contains(keyword))
                {
                    searchByName.Add(item);
                }
            }
            // This second query runs against the database again over the same ordered source and
            // checks each mapped OtherSubClinicalCode, lower-cased, for the normalised keyword.
            var searchByCode = subclinicalOrders.Where(en =>
            en.ListCodeMapSystem.Any(e => e.OtherSubClinicalCode.ToLower().Contains(keyword))).ToList();
            // Distinct removes overlaps only as far as SubClinicalOrder equality identifies them;
            // the union is then re-sorted by Id descending.
            return searchByName.Concat(searchByCode).Distinct().OrderByDescending(en => en.Id).ToList();
        }
        /// <summary>
        /// type selects what is searched: 0 searches orders and forms, 1 orders only, -1 forms
        /// only. Any other value leaves both result lists empty.
        /// </summary>
        public object SearchSubClinicalOrderAndFormByRosCateId(string keyword, string ROSID, string ROSName, ObjectId CategoryId, int type)
        {
            try
            {
                List<SubClinicalOrder> lstSubClinicalOrder = new List<SubClinicalOrder>();
                List<DPForm> lstDPForm = new List<DPForm>();
                List<SubClinicalOrderResponse> lstSubClinicalOrderResponse = new List<SubClinicalOrderResponse>();
                List<SubClinicalOrderResponse> lstSubClinicalOrderResponseOrder = new List<SubClinicalOrderResponse>();
                try
                {
                    // Filters start empty and are combined with And, so every supplied criterion
                    // must hold; an empty ROSName, an empty CategoryId and an empty keyword each
                    // add no restriction.
                    if (type == 0 || type == 1)
                    {
                        var filter = Builders<SubClinicalOrder>.Filter.Empty;
                        if (!string.IsNullOrEmpty(ROSName))
                        {
                            // Orders are matched on ROS by ROSName, while forms further down are
                            // matched on ROS by ROSID.
                            filter = Builders<SubClinicalOrder>.Filter.Eq(t => t.ROS, ROSName);
                        }
                        if (CategoryId != ObjectId.Empty)
                        {
                            var filtercreateBy = Builders<SubClinicalOrder>.Filter.Eq(en => en.ROSCategoryId, CategoryId);
                            filter = Builders<SubClinicalOrder>.Filter.And(filter, filtercreateBy);
                        }
                        if (!string.IsNullOrEmpty(keyword))
                        {
                            keyword = Utilities.Utilities.ConvertStringTextToUnsign(keyword);
                            // The keyword is escaped before becoming a regex, so characters such
                            // as "." or "(" match literally. The match is a case-insensitive
                            // substring test on UnsignName.
                            var keywordSearch = Builders<SubClinicalOrder>.Filter.Regex(en => en.UnsignName, new MongoDB.Bson.BsonRegularExpression(new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape(keyword), System.Text.RegularExpressions.RegexOptions.IgnoreCase)));
                            filter = Builders<SubClinicalOrder>.Filter.And(filter, keywordSearch);
                        }
                        lstSubClinicalOrder = _context.GetListObjectByQuery<SubClinicalOrder>(filter, "SubClinicalOrder");
                    }
                    if (type == 0 || type == -1)
                    {
                        var filter = Builders<DPForm>.Filter.Empty;
                        if (!string.IsNullOrEmpty(ROSID))
                        {
                            filter = Builders<DPForm>.Filter.Eq(t => t.ROS, ROSID);
                        }
                        if (CategoryId != ObjectId.Empty)
                        {
                            var filtercreateBy = Builders<DPForm>.Filter.Eq(en => en.ROSCategoryId, CategoryId);
                            filter = Builders<DPForm>.Filter.And(filter, filtercreateBy);
                        }
                        if (!string.IsNullOrEmpty(keyword))
                        {
                            // When type is 0 the keyword reaching here has already been converted
                            // by the order block, so the conversion is applied to it a second
                            // time.
                            keyword = Utilities.Utilities.ConvertStringTextToUnsign(keyword);
                            var keywordSearch = Builders<DPForm>.Filter.Regex(en => en.UnsignName, new MongoDB.Bson.BsonRegularExpression(new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape(keyword), System.Text.RegularExpressions.RegexOptions.IgnoreCase)));
                            filter = Builders<DPForm>.Filter.And(filter, keywordSearch);
                        }
                        lstDPForm = _context.GetListObjectByQuery<DPForm>(filter, "DPForm");
                    }
                    if (lstSubClinicalOrder != null && lstSubClinicalOrder.Count > 0)
                    {
                        // Orders become lstSubClinicalOrderResponseOrder, sorted by Name and with
                        // ids as strings.
                        lstSubClinicalOrderResponseOrder = lstSubClinicalOrder.Select(g => new SubClinicalOrderResponse
                        {
                            Id = g.Id.ToString(),
                            Name = g.Name,
                            ROS = g.ROS,
                            ROSCategoryId = g.ROSCategoryId.ToString()
                        }).OrderBy(en => en.Name).ToList();
                    }
                    if (lstDPForm != null && lstDPForm.Count > 0)
                    {
                        // Forms go into lstSubClinicalOrderResponse, also sorted by Name, so the
                        // two kinds never mix in one list.
                        lstSubClinicalOrderResponse.AddRange(lstDPForm.Select(g => new SubClinicalOrderResponse
                        {
                            Id = g.Id.ToString(),
                            Name = g.Name,
                            ROS = g.ROS,
                            ROSCategoryId = g.ROSCategoryId.ToString()
                        }).OrderBy(en => en.Name).ToList());
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while querying or mapping is logged and returns null instead of
                    // the anonymous result.
                    var logger = LogManager.GetLogger(typeof(SubClinicalOrderRepository));
                    logger.Fatal(ex);
                    return null;
                }
                // Callers receive an anonymous object whose property names are the two list
                // variable names; a list stays empty when its kind was not searched or nothing
                // matched.
                return new { lstSubClinicalOrderResponse, lstSubClinicalOrderResponseOrder };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// JIRA#MD-1046 one time cập nhật unsign name không dấu cho keyword search
        /// </summary>
        /// <returns></returns>
        public async Task<bool> UpdateUnsignName()
        {
            try
            {
                // Loads every record, recomputes UnsignName from Name and writes it back with one
                // UpdateOne per record, so the cost grows with collection size. True is returned
                // once the loop finishes.
                var samples = _context.SubClinicalOrders.AsQueryable().ToList();
                foreach (var item in samples)
                {
                    item.UnsignName = Utilities.Utilities.ConvertStringTextToUnsign(item.Name);
                    var updateOne = Builders<SubClinicalOrder>.Update
                        .Set(t => t.UnsignName, item.UnsignName);
                    _context.SubClinicalOrders.UpdateOne(t => t.Id == item.Id, updateOne);
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool UpdateStatus(ObjectId id)
        {
            // Flips IsActive by reading the current value and writing its negation. False is
            // returned when no record has the id; otherwise true, whether or not the update matched.
            var item = _context.SubClinicalOrders.AsQueryable().FirstOrDefault(t => t.Id == id);
            if (item == null)
            {
                return false;
            }
            var updateOne = Builders<SubClinicalOrder>.Update
                        .Set(t => t.IsActive, !item.IsActive);
            _context.SubClinicalOrders.UpdateOne(t => t.Id == id, updateOne);
            return true;
        }

        public SubClinicalOrder CheckExistAndInsertByReferenceCode(string code, string name, SubClinicalType type, string ros, ObjectId rOSCategoryId, string referenceSystem)
        {
            // Looks for the code case-insensitively within one reference system only; the same
            // code under another system is a different record.
            var subClinical = _context.SubClinicalOrders.AsQueryable().Where(t => t.Code.ToUpper() == code.ToUpper() && t.ReferenceSystem == referenceSystem).FirstOrDefault();
            if (subClinical == null)
            {
                // When nothing matches, a record is created with a new ObjectId, the code stored
                // upper-cased and UnsignName derived from name, and then inserted. The caller gets
                // back either the existing or the new record.
                subClinical = new SubClinicalOrder();
                subClinical.Id = ObjectId.GenerateNewId();
                subClinical.Code = code.ToUpper();
                subClinical.Name = name;
                subClinical.UnsignName = Utilities.Utilities.ConvertStringTextToUnsign(name);
                subClinical.Type = type;
                subClinical.ROS = ros;
                subClinical.ROSCategoryId = rOSCategoryId;
                subClinical.ReferenceSystem = referenceSystem;
                _context.SubClinicalOrders.InsertOne(subClinical);
            }
            return subClinical;
        }

        /// <summary>
        /// Lấy ra danh sách subclinalOder theo sử dụng nhiều
        /// </summary>
        /// <param name="type">sub type</param>
        /// <returns></returns>
        public List<SubClinicalOrderFrequencyUse> GetSubClinicalFrequencyUse(SubClinicalType? type)
        {
            // Sorted by Count before filtering, so the result is the ten most-used entries of the
            // requested type. SubClinicalType.All keeps all types.
            List<SubClinicalOrderFrequencyUse> lstSubClicalOrder = _context.SubClinicalOrderFrequencyUses.AsQueryable().OrderByDescending(en => en.Count).ToList();
            // A null type is not equal to All, so it goes through the Type filter rather than
            // keeping every type.
            if (type != SubClinicalType.All)
            {
                lstSubClicalOrder = lstSubClicalOrder.Where(en => en.Type == type).ToList();
            }
            return lstSubClicalOrder.Take(10).ToList();
        }

        /// <summary>
        /// lấy sudclinalOrder theo nhiều id
        /// </summary>
        /// <param name="ids">lst Id</param>
        /// <returns></returns>
        public List<SubClinicalOrder> GetListSubclinicalOrderByIds(List<ObjectId> ids)
        {
            // The id list becomes a membership test in the query; an empty list returns an empty
            // result, and ids with no record are skipped.
            return _context.SubClinicalOrders.AsQueryable().Where(en => ids.Contains(en.Id)).ToList();
        }
        /// <summary>
        /// Lấy ra một subclinicalOrder theo Code và  system
        /// </summary>
        /// <param name="code">mã</param>
        /// <param name="system">hệ mã</param>
        /// <returns></returns>
        public SubClinicalOrder GetListSubclinicalOrderByCodes(string code, string system)
        {
            // Returns the first order with one code-map entry whose code and system both match
            // exactly, case-sensitive; null when none does.
            return _context.SubClinicalOrders.AsQueryable().FirstOrDefault(en => en.ListCodeMapSystem.Any(c => c.OtherSubClinicalCode == code && c.OtherSystem == system));
        }
        /// <summary>
        /// Lấy ra danh sách subclinicalOrder theo danh sách mã
        /// </summary>
        /// <param name="codes">Danh sách mã</param>
        /// <returns></returns>
        public List<SubClinicalOrder> GetListSubclinicalOrderByCodes(List<string> codes)
        {
            // Exact, case-sensitive match on Code; codes with no record are simply absent from the
            // result.
            return _context.SubClinicalOrders.AsQueryable().Where(en => codes.Contains(en.Code)).ToList();
        }

        public SubClinicalOrder GetById(ObjectId id)
        {
            // No validation step is needed since the id is already an ObjectId; null is returned
            // when no document has it.
            return _context.SubClinicalOrders.Find(t => t.Id == id).FirstOrDefault();
        }

        public IEnumerable<SubClinicalOrder> GetListByKeywordAndIsActive(string Keywod, bool? IsActive, int? type)
        {
            try
            {
                // Each supplied filter adds another Where to the same query, so the conditions
                // combine with And and nothing runs until ToList.
                IQueryable<SubClinicalOrder> lstSubClinicalOrders = _context.SubClinicalOrders.AsQueryable();
                if (!string.IsNullOrEmpty(Keywod))
                {
                    // Case-insensitive substring test against Code, Name and UnsignName, so a
                    // keyword typed with or without accents can match.
                    lstSubClinicalOrders = lstSubClinicalOrders.Where(t => t.Code.ToLower().Contains(Keywod.ToLower()) || t.Name.ToLower().Contains(Keywod.ToLower()) || t.UnsignName.ToLower().Contains(Keywod.ToLower()));
                }
                if (IsActive != null)
                {
                    if (IsActive == true)
                    {
                        // Asking for active records also returns those with no IsActive value, so
                        // an unset flag counts as active; asking for inactive ones returns only an
                        // explicit false.
                        lstSubClinicalOrders = lstSubClinicalOrders.Where(t => t.IsActive == IsActive || t.IsActive == null);
                    }
                    else
                    {
                        lstSubClinicalOrders = lstSubClinicalOrders.Where(t => t.IsActive == IsActive);
                    }
                }
                if (type != null)
                {
                    // The integer is cast directly to SubClinicalType, so a number that is not a
                    // defined member filters on that raw value and usually matches nothing.
                    SubClinicalType subClinicalType = (SubClinicalType)type;
                    lstSubClinicalOrders = lstSubClinicalOrders.Where(t => t.Type == subClinicalType);
                }
                return lstSubClinicalOrders.OrderByDescending(t => t.Id).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
