/*
 * Stores, searches, updates and deletes Medication documents in MongoDB through a DatabaseContext,
 * and decides which entries a caller sees from each entry's PrivacyUse and Status. The search
 * methods build driver filters in layers: a base Status condition, then an optional keyword OR
 * over name, unsigned name and other text fields, then an OR of visibility branches. Those
 * branches are the creator's own OnlyMe entries, Group entries linked through MedicationGroup
 * records, and System entries. Writes recompute UnsignName from Name (converted, then uppercased),
 * so searches on the unsigned form keep matching after inserts and edits.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Utility;
using DoctorServer.Utilities;
using log4net;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text.RegularExpressions;

namespace DoctorServer.Controllers.Repository
{
    /// <summary>
    /// MongoDB store for Medication documents. Visibility follows PrivacyUse: private (OnlyMe)
    /// entries are seen by their creator, public (Group) ones through the groups they are linked
    /// to, and all (System) ones by everyone the queries let through.
    /// </summary>
    public class MedicationRepository : IMedicationRepository
    {
        /// <summary>
        /// Shared by every method; it is left unassigned by the parameterless constructor when
        /// either config key is missing.
        /// </summary>
        private readonly DatabaseContext _context;
        private readonly IMedicationGroupRepository _medicationGroupRepository;
        private readonly IGroupMemberRepository _groupMemberRepository;
        /// <summary>
        /// The two group repositories are needed only by GetAllMedication and GetByFilterByManager
        /// to turn group ids into linked medication ids.
        /// </summary>
        public MedicationRepository(IOptions<AppSettings> settings, IMedicationGroupRepository medicationGroupRepository, IGroupMemberRepository groupMemberRepository)
        {
            _context = new DatabaseContext(settings);
            _medicationGroupRepository = medicationGroupRepository;
            _groupMemberRepository = groupMemberRepository;
        }
        /// <summary>
        /// Builds the context from app config keys and never sets the group repositories, so
        /// through this constructor only methods that avoid them can run.
        /// </summary>
        public MedicationRepository()
        {
            if (ConfigurationManager.AppSettings["MongoConnectionString"] != null && ConfigurationManager.AppSettings["MongoDatabase"] != null)
            {
                _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), ConfigurationManager.AppSettings["MongoDatabase"].ToString());
            }
        }
        public ObjectId AddMedication(Medication medication)
        {
            try
            {
                // Keeps UnsignName in step with Name before the insert, in the same converted and
                // uppercased form that UpdateMedication and UpdateMedicationUnsignName produce.
                medication.UnsignName = Utilities.Utilities.ConvertStringTextToUnsign(medication.Name).ToUpper();
                _context.Medications.InsertOne(medication);
                // The driver fills an unset ObjectId Id during InsertOne, so the returned id is
                // the stored one.
                return medication.Id;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns only Status 1 entries that are visible to the user or group given;
        /// ObjectId.Empty for either id drops that visibility branch.
        /// </summary>
        public List<Medication> GetAllMedication(string keyword, ObjectId groupId, ObjectId userOnlineId)
        {
            try
            {
                var medications = new List<Medication>();
                // keyword must be non-null because Trim is called on it; it is trimmed only, and
                // casing is left to the IgnoreCase regexes.
                string upperKeyword = keyword.Trim();
                // Only Status 1 entries pass, with or without a keyword or group.
                var filter = Builders<Medication>.Filter.Eq(v => v.Status, 1);
                var filterPublic = Builders<Medication>.Filter.Empty;
                if (!string.IsNullOrEmpty(upperKeyword))
                {
                    string unsignName = Utilities.Utilities.ConvertStringTextToUnsign(upperKeyword);
                    // Regex.Escape makes the user text match literally, so characters such as '+'
                    // or '(' are not read as patterns; the ActiveIngredient branch uses the
                    // untrimmed keyword.
                    var filterkeyWord = Builders<Medication>.Filter.Or(
                        Builders<Medication>.Filter.Regex(en => en.Name, new BsonRegularExpression(new Regex(Regex.Escape(upperKeyword), RegexOptions.IgnoreCase))),
                        Builders<Medication>.Filter.Regex(en => en.UnsignName, new BsonRegularExpression(new Regex(Regex.Escape(unsignName), RegexOptions.IgnoreCase))),
                        Builders<Medication>.Filter.Regex(en => en.ActiveIngredient, new BsonRegularExpression(new Regex(Regex.Escape(keyword), RegexOptions.IgnoreCase))));
                    filter = Builders<Medication>.Filter.And(filter, filterkeyWord);
                }
                // A known user adds the branch for their own private entries, meaning OnlyMe
                // entries whose CreatorId is that user.
                if (userOnlineId != ObjectId.Empty)
                {
                    var medicationCreatorFilter = Builders<Medication>.Filter.Eq(en => en.CreatorId, userOnlineId);
                    filterPublic = Builders<Medication>.Filter.And(medicationCreatorFilter, Builders<Medication>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.OnlyMe));
                }
                if (groupId != ObjectId.Empty)
                {
                    // Looks up the medication ids linked to the group, because Medication
                    // documents do not carry a group id here.
                    var medicationIds = _medicationGroupRepository.GetListMedication(groupId).Select(en => en.MedicationId);
                    // When the group has no linked medications, no group branch is added at all.
                    if (medicationIds.Count() > 0)
                    {
                        var filterGroupId = Builders<Medication>.Filter.In(en => en.Id, medicationIds);
                        var filterGroupPublic = Builders<Medication>.Filter.And(filterGroupId, Builders<Medication>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.Group));
                        // Joins the group branch with the user branch by OR, so an entry passes by
                        // matching either one.
                        filterPublic = (filterPublic != Builders<Medication>.Filter.Empty) ? Builders<Medication>.Filter.Or(filterGroupPublic, filterPublic) : filterPublic = filterGroupPublic;
                    }
                }
                var filterForPublic = Builders<Medication>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.System);
                // System entries are always OR-ed in. For example, with both ids empty the query
                // is Status 1 AND PrivacyUse System. With both set it is Status 1 AND (System OR
                // (Group AND Id in linked ids) OR (OnlyMe AND own)).
                filterPublic = (filterPublic != Builders<Medication>.Filter.Empty) ? Builders<Medication>.Filter.Or(filterForPublic, filterPublic) : filterPublic = filterForPublic;
                filter = Builders<Medication>.Filter.And(filter, filterPublic);
                return _context.GetListObjectByQuery<Medication>(filter, "Medication").ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reloads the whole collection into memory and rewrites UnsignName one document at a time
        /// with a separate UpdateOne.
        /// </summary>
        public void UpdateMedicationUnsignName()
        {
            try
            {
                var medications = _context.Medications.AsQueryable().ToList();
                foreach (var item in medications)
                {
                    var filter = Builders<Medication>.Filter.Eq(s => s.Id, item.Id);
                    item.UnsignName = Utilities.Utilities.ConvertStringTextToUnsign(item.Name).ToUpper();
                    var updateDefine = Builders<Medication>.Update
                         .Set(t => t.UnsignName, item.UnsignName);
                    try
                    {
                        // A failing update is rethrown and ends the loop, and documents updated
                        // before it keep their new values.
                        _context.Medications.UpdateOne(filter, updateDefine);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Management listing: total receives the count of all matches before paging, and the
        /// return value holds one page sorted newest first.
        /// </summary>
        public List<Medication> GetByFilterByManager(ObjectId groupId, bool isAdminGroup, bool isSystemAdmin, int? status, ObjectId currentUserId, string keyword, int skip, int take, out long total)
        {
            var result = new List<Medication>();
            total = 0;
            // The base condition admits every Status above -1, so negative statuses are never
            // listed even when no status is asked for.
            var filter = Builders<Medication>.Filter.Gt(v => v.Status, -1);
            var filterForUser = Builders<Medication>.Filter.Empty;
            if (!string.IsNullOrEmpty(keyword))
            {
                string unsignName = Utilities.Utilities.ConvertStringTextToUnsign(keyword);
                // Unlike GetAllMedication, this keyword search also matches PMRCode, and it uses
                // the keyword untrimmed.
                var filterkeyWord = Builders<Medication>.Filter.Or(
                    Builders<Medication>.Filter.Regex(en => en.Name, new BsonRegularExpression(new Regex(Regex.Escape(keyword), RegexOptions.IgnoreCase))),
                    Builders<Medication>.Filter.Regex(en => en.UnsignName, new BsonRegularExpression(new Regex(Regex.Escape(unsignName), RegexOptions.IgnoreCase))),
                    Builders<Medication>.Filter.Regex(en => en.ActiveIngredient, new BsonRegularExpression(new Regex(Regex.Escape(keyword), RegexOptions.IgnoreCase))),
                   Builders<Medication>.Filter.Regex(en => en.PMRCode, new BsonRegularExpression(new Regex(Regex.Escape(keyword), RegexOptions.IgnoreCase))));
                filter = Builders<Medication>.Filter.And(filter, filterkeyWord);
            }
            if (status.HasValue)
            {
                // A given status narrows the result to that exact value on top of the
                // greater-than-minus-one base.
                var filterStatus = Builders<Medication>.Filter.Eq(en => en.Status, status);
                filter = Builders<Medication>.Filter.And(filter, filterStatus);
            }
            // get medication by current user
            var creatorFilter = Builders<Medication>.Filter.Eq(en => en.CreatorId, currentUserId);
            // Every caller sees their own OnlyMe entries. For example, a caller who is neither
            // group admin nor system admin gets only these.
            filterForUser = Builders<Medication>.Filter.And(creatorFilter, Builders<Medication>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.OnlyMe));
            // A group admin with a group id also sees Group entries linked to that one group, and
            // that branch takes precedence over the system-admin group lookup below. The single
            // '&' evaluates both operands.
            if (groupId != ObjectId.Empty & isAdminGroup)
            {
                var medicationIds = _medicationGroupRepository.GetListMedication(groupId).Select(en => en.MedicationId);
                var medicationIdFilter = Builders<Medication>.Filter.In(en => en.Id, medicationIds);
                var filterGroupId = Builders<Medication>.Filter.And(medicationIdFilter, Builders<Medication>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.Group));
                filterForUser = Builders<Medication>.Filter.Or(filterGroupId, filterForUser);
            }
            else if (isSystemAdmin == true)
            {
                // For a system admin, groups of the DOCTOR and Personal types reachable by the
                // user (per GetListGroupDoctorNested) supply the linked Group entries instead.
                var lstGroupType = new List<int>();
                lstGroupType.Add((int)GROUP_TYPE.DOCTOR);
                lstGroupType.Add((int)GROUP_TYPE.Personal);
                var lstGroupIds = _groupMemberRepository.GetListGroupDoctorNested(currentUserId, lstGroupType);
                // Reads the MedicationGroup links directly through the context rather than through
                // _medicationGroupRepository.
                var medicationIds = _context.GetListObjectByQuery<MedicationGroup>(Builders<MedicationGroup>.Filter.In(v => v.GroupId, lstGroupIds), "MedicationGroup").Select(en => en.MedicationId);
                var medicationIdFilter = Builders<Medication>.Filter.In(en => en.Id, medicationIds);
                var filterGroupId = Builders<Medication>.Filter.And(medicationIdFilter, Builders<Medication>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.Group));
                filterForUser = Builders<Medication>.Filter.Or(filterGroupId, filterForUser);
            }
            // Only system admins see System entries, and this holds even when the group-admin
            // branch above was taken.
            if (isSystemAdmin == true)
            {
                // filter public
                var filterPublic = Builders<Medication>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.System);
                filterForUser = Builders<Medication>.Filter.Or(filterPublic, filterForUser);
            }

            filter = Builders<Medication>.Filter.And(filter, filterForUser);
            // Fetches every matching document, then sorts and pages in memory. For example, skip
            // 20 and take 10 return the 21st to 30th newest by CreatedDate.
            result = _context.GetListObjectByQuery<Medication>(filter, "Medication");
            total = result.Count();
            return result.OrderByDescending(en => en.CreatedDate).Skip(skip).Take(take).ToList();
        }

        /// <summary>
        /// No visibility rules apply here: any Status 1 entry can be returned, paged on the server
        /// with no explicit ordering.
        /// </summary>
        public List<Medication> GetByFilter(string keyword, int skip, int take, out long total)
        {
            var result = new List<Medication>();
            total = 0;
            var query = _context.Medications.AsQueryable();
            // Converts the keyword the same way stored UnsignName values are built, so a search
            // with or without diacritics can match the uppercased stored form.
            var upperKeyword = Utilities.Utilities.ConvertStringTextToUnsign(keyword).ToUpper();
            if (!String.IsNullOrEmpty(keyword))
            {
                // ActiveIngredient is uppercased before the comparison so it can match the
                // uppercased keyword.
                var tmp = query.Where(t => (t.UnsignName.Contains(upperKeyword) || t.ActiveIngredient.ToUpper().Contains(upperKeyword)) && t.Status == 1);
                total = tmp.Count();
                result = tmp.Skip(skip).Take(take).ToList();
            }
            else
            {
                total = query.Where(t => t.Status == 1).Count();
                result = query.Where(t => t.Status == 1).Skip(skip).Take(take).ToList();
            }

            return result;
        }
        /// <summary>
        /// Returns null both when no document has the id and when the lookup throws; the error is
        /// logged as fatal.
        /// </summary>
        public Medication GetMedicationById(ObjectId id)
        {
            try
            {
                var medications = _context.Medications.Find(t => t.Id == id).FirstOrDefault();
                return medications;
            }
            catch (Exception ex)
            {
                LogManager.GetLogger("GetMedicationById").Fatal(ex);
                return null;
            }
        }
        public List<Medication> GetMedicationByIds(List<ObjectId> ids)
        {
            try
            {
                // The Contains on the list becomes an $in query, so an empty list returns an empty
                // result and an error returns null.
                return _context.Medications.Find(t => ids.Contains(t.Id)).ToList();
            }
            catch (Exception ex)
            {
                LogManager.GetLogger("GetMedicationById").Fatal(ex);
                return null;
            }
        }

        public Medication GetMedicationByCode(string code)
        {
            try
            {
                // Returns the first document with exactly this PMRCode, or null.
                var medication = _context.Medications.Find(t => t.PMRCode == code).FirstOrDefault();
                return medication;
            }
            catch (Exception ex)
            {
                LogManager.GetLogger("GetMedicationById").Fatal(ex);
                return null;
            }
        }

        public bool RemoveMedication(ObjectId id)
        {
            var result = _context.Medications.DeleteOne(Builders<Medication>.Filter.Eq("Id", id));
            // True only when the server acknowledged the delete and one document was actually
            // removed.
            return result.IsAcknowledged && result.DeletedCount > 0;
        }

        public bool UpdateMedication(ObjectId id, Medication medication)
        {
            // Recomputes UnsignName so renamed entries stay searchable by their unsigned name.
            medication.UnsignName = Utilities.Utilities.ConvertStringTextToUnsign(medication.Name).ToUpper();
            var filter = Builders<Medication>.Filter.Eq(s => s.Id, id);
            // Overwrites exactly these fields from the passed object, so any left null in it are
            // stored as null; Id and CreatedDate are not touched.
            var updateDefine = Builders<Medication>.Update
                 .Set(t => t.Name, medication.Name)
                 .Set(t => t.UnsignName, medication.UnsignName)
                 .Set(t => t.Form, medication.Form)
                 .Set(t => t.ActiveIngredient, medication.ActiveIngredient)
                 .Set(t => t.Unit, medication.Unit)
                 .Set(t => t.Dosages, medication.Dosages)
                 .Set(t => t.Usage, medication.Usage)
                 .Set(t => t.Status, medication.Status)
                 .Set(t => t.Route, medication.Route)
                 .Set(t => t.CreatorId, medication.CreatorId)
                 .Set(t => t.PrivacyUse, medication.PrivacyUse)
                 .Set(t => t.Content, medication.Content)
                 .Set(t => t.PMRCode, medication.PMRCode)
                 .Set(t => t.IsFunctionalFoods, medication.IsFunctionalFoods);
            try
            {
                var result = _context.Medications.UpdateOne(filter, updateDefine);
                // ModifiedCount is zero when every value already matches, so an update that
                // changes nothing returns false even though the document exists.
                return result.IsAcknowledged && result.ModifiedCount > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool UpdateMedicationStatus(ObjectId id, int status)
        {
            var filter = Builders<Medication>.Filter.Eq(s => s.Id, id);
            var updateDefine = Builders<Medication>.Update
                 .Set(t => t.Status, status);
            try
            {
                var result = _context.Medications.UpdateOne(filter, updateDefine);
                // Setting the status a document already has returns false for the same reason.
                return result.IsAcknowledged && result.ModifiedCount > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public bool CheckDuplicateName(string name, ObjectId id, string content)
        {
            var medications = _context.Medications.AsQueryable();
            // Name is compared trimmed but case-sensitively, Content without regard to case or
            // surrounding spaces, and the entry with the given id is skipped. Passing
            // ObjectId.Empty for a new entry checks against all documents.
            return medications.Where(t => t.Name == name.Trim() && t.Id != id && t.Content.ToLower().Trim() == content.ToLower().Trim()).Count() > 0;
        }
        public bool CheckDuplicateCode(string code, ObjectId id)
        {
            var medications = _context.Medications.AsQueryable();
            // A code counts as a duplicate only on an exact, case-sensitive match held by a
            // different document.
            return medications.Where(t => t.PMRCode.Equals(code) && t.Id != id).Count() > 0;
        }

        public void UpdateMedicationCode(Medication medication)
        {
            // Writes only PMRCode and ignores the update result, so a missing document goes
            // unreported.
            var filter = Builders<Medication>.Filter.Eq(s => s.Id, medication.Id);
            var updateDefine = Builders<Medication>.Update
                 .Set(t => t.PMRCode, medication.PMRCode);
            try
            {
                _context.Medications.UpdateOne(filter, updateDefine);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool CheckExistByName(string name, string content)
        {
            var medications = _context.Medications.AsQueryable();
            // Matches name and content without regard to case and with no id exclusion, so the
            // entry being edited counts against itself.
            return medications.Where(t => t.Name.ToLower() == name.Trim().ToLower() && t.Content.ToLower() == content.ToLower().Trim()).Count() > 0;
        }

        public bool RemoveByXung()
        {
            // Builds local midnight of the current day, so the delete removes every document whose
            // CreatedDate is later than that; the method returns true whatever is removed.
            var Today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            _context.Medications.DeleteMany(t => t.CreatedDate > Today);
            return true;
        }
    }
}
