/*
 * Reads and writes observation type documents in MongoDB through a DatabaseContext the repository
 * builds for itself. The search methods start from a base filter, add an AND clause for each
 * optional argument that was supplied, and send the result to GetListObjectByQuery against the
 * "ObservationType" collection. The role-aware searches also ask IOTGroupRepository which
 * observation type ids belong to a group. They combine those ids with PrivacyUse and CreatorId so
 * that a caller sees only System, group-shared or their own private types. The write methods
 * insert, overwrite, delete or toggle documents, and EditObservationType also copies the new name
 * and code into linked HisObservation records.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Utility;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;

namespace DoctorServer.Controllers.Repository
{
    /// <summary>
    /// Holds no state between calls apart from the database context and the group repository, so
    /// each query method builds its filter from its arguments alone.
    /// </summary>
    public class ObservationTypeRepository : IObservationTypeRepository
    {
        /// <summary>
        /// Supplies the observation type ids linked to a group, which the role-based filters use to
        /// decide which PrivacyUse.Group documents a caller may see.
        /// </summary>
        private readonly IOTGroupRepository _otGroupRepository;
        private readonly DatabaseContext _context;
        /// <summary>
        /// Creates a fresh DatabaseContext from the settings, so each repository instance has its
        /// own context, while the group repository comes from the caller.
        /// </summary>
        public ObservationTypeRepository(IOptions<AppSettings> settings, IOTGroupRepository otGroupRepository)
        {
            _context = new DatabaseContext(settings);
            _otGroupRepository = otGroupRepository;
        }

        /// <summary>
        /// Returns the first document whose Id matches, or null when none does.
        /// </summary>
        public ObservationType GetObservationTypeById(ObjectId Id)
        {
            return _context.ObservationTypes.AsQueryable().Where(t => t.Id.Equals(Id)).FirstOrDefault();
        }

        /// <summary>
        /// Returns the OTOrder rows of one group sorted ascending by OrderNumber, so a caller can
        /// list the group's types in their stored order.
        /// </summary>
        public List<OTOrder> GetListOTOrderByGroupId(ObjectId GroupId)
        {
            return _context.OTOrder.AsQueryable().Where(t => t.GroupId.Equals(GroupId)).OrderBy(t => t.OrderNumber).ToList();
        }

        /// <summary>
        /// Fetches every type whose Id appears in Ids; an empty list matches nothing, and any
        /// exception is logged and turned into a null result.
        /// </summary>
        public List<ObservationType> GetObservationTypeByIds(List<ObjectId> Ids)
        {
            try
            {
                var filter = Builders<ObservationType>.Filter.In(v => v.Id, Ids);

                return _context.GetListObjectByQuery(filter, "ObservationType");
            }

            catch (Exception e)
            {
                log4net.LogManager.GetLogger(typeof(ObservationTypeRepository)).Fatal(e);
                return null;
            }
        }

        /// <summary>
        /// Search without any privacy restriction: each optional argument narrows the result only
        /// when it is set. A blank search, name or OTcode, an empty id, a category below 0 or a
        /// dataType of 0 or less leaves that criterion out.
        /// </summary>
        public List<ObservationType> GetObservationTypes(string search, ObjectId id, string name, string OTcode, int category, int dataType)
        {
            // Starts from a condition that matches every type whose Category is at least 0, so
            // every later step can AND onto an existing filter.
            var filter = Builders<ObservationType>.Filter.Gt(v => (int)v.Category, -1);
            try
            {
                // Trim runs before the blank check, so a string of spaces counts as no search; a
                // null string throws here and the catch returns null.
                search = search.Trim();
                if (!string.IsNullOrWhiteSpace(search))
                {
                    // Regex.Escape makes the text literal, so "a.b" matches only the characters
                    // "a.b" anywhere in Name, in any letter case.
                    var whereText = Builders<ObservationType>.Filter.And(filter,
                        Builders<ObservationType>.Filter.Regex(en => en.Name, BsonRegularExpression.Create(new Regex(Regex.Escape(search), RegexOptions.IgnoreCase))));
                    filter = whereText;
                }

                if (id != ObjectId.Empty)
                {
                    var where = Builders<ObservationType>.Filter.Eq(en => en.Id, id);
                    filter = Builders<ObservationType>.Filter.And(filter, where);
                }
                name = name.Trim();
                if (!string.IsNullOrWhiteSpace(name))
                {
                    // The escaped, case-insensitive regex turns name into a substring match on
                    // Name, in the same way as the search clause.
                    var r = new Regex(Regex.Escape(name), RegexOptions.IgnoreCase);
                    var where = Builders<ObservationType>.Filter.And(filter, Builders<ObservationType>.Filter.Where(en => r.IsMatch(en.Name)));
                    filter = where;
                }
                // Here OTcode is matched against the CodeOther values in ListCodeOtherSystem, not
                // against the OTCode field. A type matches when any entry contains the text, and
                // the match keeps letter case.
                OTcode = OTcode.Trim();
                if (!string.IsNullOrWhiteSpace(OTcode))
                {
                    var where = Builders<ObservationType>.Filter.And(filter, Builders<ObservationType>.Filter.Where(
                          en => en.ListCodeOtherSystem.Any(en => en.CodeOther.Contains(OTcode))
                        ));
                    filter = where;
                }
                // Category 0 is a real value, so -1 serves as the "any category" marker; for
                // example, category 2 keeps only types whose Category equals
                // (ObservationCategory)2.
                if (category > -1)
                {
                    var where = Builders<ObservationType>.Filter.Eq(en => en.Category, (ObservationCategory)category);
                    filter = Builders<ObservationType>.Filter.And(filter, where);
                }
                // For dataType, 0 and below mean "any", so only positive values add an equality
                // clause on DataType.
                if (dataType > 0)
                {
                    var where = Builders<ObservationType>.Filter.Eq(en => en.DataType, (DataType)dataType);
                    filter = Builders<ObservationType>.Filter.And(filter, where);
                }

                // Any exception from building or running the query is caught below, logged, and
                // reported to the caller as null.
                return _context.GetListObjectByQuery(filter, "ObservationType");
            }

            catch (Exception e)
            {
                log4net.LogManager.GetLogger(typeof(ObservationTypeRepository)).Fatal(e);
                return null;

            }
        }

        /// <summary>
        /// Lists the non-disabled types a user may use within a group. A type qualifies if it is
        /// the user's own OnlyMe type, a Group type linked to groupId, or any System type, and it
        /// must also match the optional search criteria.
        /// </summary>
        public List<ObservationType> GetObservationTypesByRole(ObjectId groupId, ObjectId userOnlineId, string search, ObjectId id, string name, string OTcode, int category, int dataType, bool? isDisabled = null)
        {
            var filter = Builders<ObservationType>.Filter.Gt(v => (int)v.Category, -1);
            try
            {
                // Treats a missing IsDisabled the same as false, so documents that never had the
                // flag set still count as enabled.
                filter = Builders<ObservationType>.Filter.And(filter, Builders<ObservationType>.Filter.Where(en => en.IsDisabled == null || en.IsDisabled.Equals(false)));
                search = search.Trim();
                if (!string.IsNullOrWhiteSpace(search))
                {
                    var whereText = Builders<ObservationType>.Filter.And(filter,
                        Builders<ObservationType>.Filter.Regex(en => en.Name, BsonRegularExpression.Create(new Regex(Regex.Escape(search), RegexOptions.IgnoreCase))));
                    filter = whereText;
                }

                if (id != ObjectId.Empty)
                {
                    var where = Builders<ObservationType>.Filter.Eq(en => en.Id, id);
                    filter = Builders<ObservationType>.Filter.And(filter, where);
                }
                name = name.Trim();
                if (!string.IsNullOrWhiteSpace(name))
                {
                    var r = new Regex(Regex.Escape(name), RegexOptions.IgnoreCase);
                    var where = Builders<ObservationType>.Filter.And(filter, Builders<ObservationType>.Filter.Where(en => r.IsMatch(en.Name)));
                    filter = where;
                }
                // Unlike GetObservationTypes, this method matches OTcode as a case-insensitive
                // substring of the OTCode field itself.
                OTcode = OTcode.Trim();
                if (!string.IsNullOrWhiteSpace(OTcode))
                {
                    var r = new Regex(Regex.Escape(OTcode), RegexOptions.IgnoreCase);
                    var where = Builders<ObservationType>.Filter.And(filter, Builders<ObservationType>.Filter.Where(en => r.IsMatch(en.OTCode)));
                    filter = where;
                }
                if (category > -1)
                {
                    var where = Builders<ObservationType>.Filter.Eq(en => en.Category, (ObservationCategory)category);
                    filter = Builders<ObservationType>.Filter.And(filter, where);
                }
                if (dataType > 0)
                {
                    var where = Builders<ObservationType>.Filter.Eq(en => en.DataType, (DataType)dataType);
                    filter = Builders<ObservationType>.Filter.And(filter, where);
                }

                // isDisabled is applied only when the caller passes a value; null leaves the
                // earlier enabled condition as the only IsDisabled rule.
                if (isDisabled != null)
                {
                    filter = Builders<ObservationType>.Filter.And(filter, Builders<ObservationType>.Filter.Eq(en => en.IsDisabled, isDisabled.Value));
                }

                // Gets the ids of the types linked to the group; with groupId empty, whatever the
                // group repository returns decides which Group types pass.
                var otGroup = _otGroupRepository.getListObservationType(groupId).Select(en => en.ObservationTypeId);
                var base1 = Builders<ObservationType>.Filter.Eq(en => en.CreatorId, userOnlineId);
                var w11 = Builders<ObservationType>.Filter.And(base1, Builders<ObservationType>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.OnlyMe));

                var w21 = Builders<ObservationType>.Filter.In(en => en.Id, otGroup);
                var w22 = Builders<ObservationType>.Filter.And(w21, Builders<ObservationType>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.Group));

                var w25 = Builders<ObservationType>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.System);

                // The three access branches are ORed together, and the result is then ANDed with
                // the criteria. A type must pass at least one branch as well as every criterion.
                var w3 = Builders<ObservationType>.Filter.Or(w11, w22, w25);

                filter = Builders<ObservationType>.Filter.And(filter, w3);

                var lst = _context.GetListObjectByQuery(filter, "ObservationType");
                // Reverses the list in place, so callers receive it in the opposite order to the
                // one GetListObjectByQuery returned.
                lst.Reverse();
                return lst;
            }

            catch (Exception e)
            {
                log4net.LogManager.GetLogger(typeof(ObservationTypeRepository)).Fatal(e);
                return null;

            }
        }

        /// <summary>
        /// Lists enabled types usable inside a group without regard to any user. Only Group types
        /// linked to groupId and all System types pass, so no OnlyMe type is ever returned here.
        /// </summary>
        public List<ObservationType> GetByGroup(ObjectId groupId, string search, ObjectId id, string name, string OTcode, int category, int dataType
        )
        {
            var filter = Builders<ObservationType>.Filter.Gt(v => (int)v.Category, -1);
            try
            {
                // This compares IsDisabled with false directly, with no null branch, so only
                // documents whose flag is stored as false pass.
                filter = Builders<ObservationType>.Filter.And(filter, Builders<ObservationType>.Filter.Where(en => en.IsDisabled.Equals(false)));
                search = search.Trim();
                if (!string.IsNullOrWhiteSpace(search))
                {
                    var whereText = Builders<ObservationType>.Filter.And(filter,
                        Builders<ObservationType>.Filter.Regex(en => en.Name, BsonRegularExpression.Create(new Regex(Regex.Escape(search), RegexOptions.IgnoreCase))));
                    filter = whereText;
                }

                if (id != ObjectId.Empty)
                {
                    var where = Builders<ObservationType>.Filter.Eq(en => en.Id, id);
                    filter = Builders<ObservationType>.Filter.And(filter, where);
                }
                name = name.Trim();
                if (!string.IsNullOrWhiteSpace(name))
                {
                    var r = new Regex(Regex.Escape(name), RegexOptions.IgnoreCase);
                    var where = Builders<ObservationType>.Filter.And(filter, Builders<ObservationType>.Filter.Where(en => r.IsMatch(en.Name)));
                    filter = where;
                }
                OTcode = OTcode.Trim();
                if (!string.IsNullOrWhiteSpace(OTcode))
                {
                    var r = new Regex(Regex.Escape(OTcode), RegexOptions.IgnoreCase);
                    var where = Builders<ObservationType>.Filter.And(filter, Builders<ObservationType>.Filter.Where(en => r.IsMatch(en.OTCode)));
                    filter = where;
                }
                if (category > -1)
                {
                    var where = Builders<ObservationType>.Filter.Eq(en => en.Category, (ObservationCategory)category);
                    filter = Builders<ObservationType>.Filter.And(filter, where);
                }
                if (dataType > 0)
                {
                    var where = Builders<ObservationType>.Filter.Eq(en => en.DataType, (DataType)dataType);
                    filter = Builders<ObservationType>.Filter.And(filter, where);
                }

                // Fetches the group's linked type ids; a Group type passes only when its Id is in
                // this set.
                var otGroup = _otGroupRepository.getListObservationType(groupId).Select(en => en.ObservationTypeId);

                var w21 = Builders<ObservationType>.Filter.In(en => en.Id, otGroup);
                var w22 = Builders<ObservationType>.Filter.And(w21, Builders<ObservationType>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.Group));

                var w25 = Builders<ObservationType>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.System);

                // ORs the two branches: a group-linked Group type or any System type.
                var w3 = Builders<ObservationType>.Filter.Or(w22, w25);

                filter = Builders<ObservationType>.Filter.And(filter, w3);

                var lst = _context.GetListObjectByQuery(filter, "ObservationType");
                lst.Reverse();
                return lst;
            }

            catch (Exception e)
            {
                log4net.LogManager.GetLogger(typeof(ObservationTypeRepository)).Fatal(e);
                return null;

            }
        }

        /// <summary>
        /// Management listing with paging. Access depends on the role flags, total reports how many
        /// documents matched before paging, and a take of 0 returns every match.
        /// </summary>
        public List<ObservationType> GetObservationTypesManagerByRole(ObjectId groupId, bool isAdminGroup, bool isSystemAdmin, ObjectId userOnlineId, string search, ObjectId id, string name, string OTcode, int category, int dataType, int take, int skip, out int total, bool? isDisabled = null)
        {
            var filter = Builders<ObservationType>.Filter.Gt(v => (int)v.Category, -1);
            try
            {
                // Here the search text matches either Name or OTCode, each as an escaped
                // case-insensitive substring, while name and OTcode below each add their own AND
                // clause.
                search = search.Trim();
                if (!string.IsNullOrWhiteSpace(search))
                {
                    search = search.Trim();
                    var wName = Builders<ObservationType>.Filter.Regex(en => en.Name, BsonRegularExpression.Create(new Regex(Regex.Escape(search), RegexOptions.IgnoreCase)));
                    var wOTCode = Builders<ObservationType>.Filter.Regex(en => en.OTCode, BsonRegularExpression.Create(new Regex(Regex.Escape(search), RegexOptions.IgnoreCase)));
                    var whereText = Builders<ObservationType>.Filter.Or(wName, wOTCode);
                    filter = Builders<ObservationType>.Filter.And(filter, whereText);
                }

                if (id != ObjectId.Empty)
                {
                    var where = Builders<ObservationType>.Filter.Eq(en => en.Id, id);
                    filter = Builders<ObservationType>.Filter.And(filter, where);
                }
                name = name.Trim();
                if (!string.IsNullOrWhiteSpace(name))
                {
                    var r = new Regex(Regex.Escape(name), RegexOptions.IgnoreCase);
                    var where = Builders<ObservationType>.Filter.And(filter, Builders<ObservationType>.Filter.Where(en => r.IsMatch(en.Name)));
                    filter = where;
                }
                OTcode = OTcode.Trim();
                if (!string.IsNullOrWhiteSpace(OTcode))
                {
                    var r = new Regex(Regex.Escape(OTcode), RegexOptions.IgnoreCase);
                    var where = Builders<ObservationType>.Filter.And(filter, Builders<ObservationType>.Filter.Where(en => r.IsMatch(en.OTCode)));
                    filter = where;
                }
                if (category > -1)
                {
                    var where = Builders<ObservationType>.Filter.Eq(en => en.Category, (ObservationCategory)category);
                    filter = Builders<ObservationType>.Filter.And(filter, where);
                }
                if (dataType > 0)
                {
                    var where = Builders<ObservationType>.Filter.Eq(en => en.DataType, (DataType)dataType);
                    filter = Builders<ObservationType>.Filter.And(filter, where);
                }

                if (isDisabled != null)
                {
                    filter = Builders<ObservationType>.Filter.And(filter, Builders<ObservationType>.Filter.Eq(en => en.IsDisabled, isDisabled.Value));
                }

                // An empty filter matches everything, so system admins, and callers passing an
                // empty groupId, see every type that meets the criteria.
                var base1 = Builders<ObservationType>.Filter.Empty;

                if (!isSystemAdmin && groupId != ObjectId.Empty)
                {
                    // An ordinary group member sees only their own OnlyMe types here; neither
                    // Group nor System types are added for them.
                    if (!isAdminGroup)
                    {
                        var filterCreatorId = Builders<ObservationType>.Filter.Eq(en => en.CreatorId, userOnlineId);
                        base1 = Builders<ObservationType>.Filter.And(filterCreatorId, Builders<ObservationType>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.OnlyMe));
                    }
                    else
                    {
                        // A group admin additionally sees the Group types linked to groupId, ORed
                        // with their own OnlyMe types.
                        var otGroup = _otGroupRepository.getListObservationType(groupId).Select(en => en.ObservationTypeId);
                        var w11 = Builders<ObservationType>.Filter.Eq(en => en.CreatorId, userOnlineId);
                        var w12 = Builders<ObservationType>.Filter.And(w11, Builders<ObservationType>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.OnlyMe));

                        var w21 = Builders<ObservationType>.Filter.In(en => en.Id, otGroup);
                        var w22 = Builders<ObservationType>.Filter.And(w21, Builders<ObservationType>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.Group));

                        var w3 = Builders<ObservationType>.Filter.Or(w12, w22);

                        base1 = w3;
                    }
                }

                // ANDing the access filter last keeps it from widening the criteria; with base1
                // empty this step changes nothing.
                filter = Builders<ObservationType>.Filter.And(filter, base1);

                var lst = _context.GetListObjectByQuery(filter, "ObservationType");

                // total counts the matches before paging, so with 45 matches, skip 40 and take 10
                // it is still 45 while only 5 items come back.
                total = lst.Count();

                // With take 0 the method returns all matches in query order, with no CreatedDate
                // sorting and with skip ignored.
                if (take == 0)
                    return lst;

                // Sorts newest first by CreatedDate and then pages in memory; for example, skip 20
                // and take 10 returns the 21st to 30th newest.
                return lst.OrderByDescending(en => en.CreatedDate).Skip(skip).Take(take).ToList();
            }

            catch (Exception e)
            {
                log4net.LogManager.GetLogger(typeof(ObservationTypeRepository)).Fatal(e);
                // total must be assigned before leaving because it is an out parameter; on failure
                // it is 0 and the list is null.
                total = 0;
                return null;

            }
        }

        /// <summary>
        /// Finds enabled types to offer on a form, filtered by keyword on Name, category and
        /// dataType. Without a group only System types qualify; with a group the user's OnlyMe
        /// types and the group's linked Group types qualify as well.
        /// </summary>
        public List<ObservationType> GetObservationTypesForForm(ObjectId groupId, ObjectId userId, string keyword,
            int category, int dataType
        )
        {
            // Starting with an empty list means a failure inside the try returns an empty list
            // rather than null, unlike the other search methods.
            var list = new List<ObservationType>();
            try
            {
                var filter = Builders<ObservationType>.Filter.Gt(v => (int)v.Category, -1);

                filter = Builders<ObservationType>.Filter.And(filter, Builders<ObservationType>.Filter.Where(en => en.IsDisabled.Equals(false)));

                keyword = keyword.Trim();
                if (!string.IsNullOrWhiteSpace(keyword))
                {
                    var wName = Builders<ObservationType>.Filter.Regex(en => en.Name, BsonRegularExpression.Create(new Regex(Regex.Escape(keyword), RegexOptions.IgnoreCase)));

                    filter = Builders<ObservationType>.Filter.And(filter, wName);
                }
                if (category > -1)
                {
                    var where = Builders<ObservationType>.Filter.Eq(en => en.Category, (ObservationCategory)category);
                    filter = Builders<ObservationType>.Filter.And(filter, where);
                }
                if (dataType > 0)
                {
                    var where = Builders<ObservationType>.Filter.Eq(en => en.DataType, (DataType)dataType);
                    filter = Builders<ObservationType>.Filter.And(filter, where);
                }

                // System types form the access baseline and are kept in both cases below.
                var staticPublic = Builders<ObservationType>.Filter.Eq(ot => ot.PrivacyUse, PrivacyUse.System);
                var base1 = staticPublic;
                // With an empty groupId the filter stays System-only, and the user's private types
                // are not added even when userId is set.
                if (groupId != ObjectId.Empty)
                {
                    #region member private
                    var w1 = Builders<ObservationType>.Filter.Eq(ot => ot.PrivacyUse, PrivacyUse.OnlyMe);
                    var w11 = Builders<ObservationType>.Filter.Eq(ot => ot.CreatorId, userId);
                    var w12 = Builders<ObservationType>.Filter.And(w1, w11);
                    #endregion

                    #region group shared
                    var w2 = Builders<ObservationType>.Filter.Eq(ot => ot.PrivacyUse, PrivacyUse.Group);
                    var otGroup = _otGroupRepository.getListObservationType(groupId).Select(en => en.ObservationTypeId);
                    var w21 = Builders<ObservationType>.Filter.In(en => en.Id, otGroup);
                    var w22 = Builders<ObservationType>.Filter.And(w21, w2);
                    #endregion

                    // ORs public, the user's private and the group-shared types, so a type
                    // qualifies by any one of these branches.
                    base1 = Builders<ObservationType>.Filter.Or(staticPublic, w12, w22);
                }
                filter = Builders<ObservationType>.Filter.And(filter, base1);

                list = _context.GetListObjectByQuery(filter, "ObservationType");
            }

            catch (Exception e)
            {
                log4net.LogManager.GetLogger(typeof(ObservationTypeRepository)).Fatal(e);
            }
            // Exceptions are logged and swallowed, and the list keeps its initial empty value.
            return list;
        }


        /// <summary>
        /// Returns true when InsertOne completes; any exception, such as a duplicate Id, is passed
        /// on to the caller instead of producing false.
        /// </summary>
        public bool AddObservationType(ObservationType item)
        {
            try
            {
                _context.ObservationTypes.InsertOne(item);

            }
            catch (Exception ex)
            {

                throw ex;
            }

            return true;

        }

        /// <summary>
        /// Overwrites a type's stored fields with the values in item. Within the same session it
        /// also copies the new OTCode and Name into each HisObservation whose OTId equals item.Id.
        /// It returns false after logging and aborting on any exception.
        /// </summary>
        public bool EditObservationType(ObservationType item)
        {
            using IClientSessionHandle session = _context._client.StartSession();
            try
            {
                // The type update and the per-observation updates run with this session, so they
                // commit or abort together.
                session.StartTransaction();
                var filter = Builders<ObservationType>.Filter.Eq(s => s.Id, item.Id);

                // Every listed field is replaced, including CreatorId and CreatedDate, so item
                // must carry their current values or they are overwritten. Fields not listed, such
                // as ReferenceSystem, keep their stored values.
                var entity = Builders<ObservationType>.Update
                .Set(t => t.Unit, item.Unit)
                .Set(t => t.Name, item.Name)
                .Set(t => t.Category, item.Category)
                .Set(t => t.CreatorId, item.CreatorId)
                .Set(t => t.DataType, item.DataType)
                .Set(t => t.Description, item.Description)
                .Set(t => t.CreatedDate, item.CreatedDate)
                .Set(t => t.ListCodeOtherSystem, item.ListCodeOtherSystem)
                .Set(t => t.OTCode, item.OTCode)
                .Set(t => t.DataSource, item.DataSource)
                .Set(t => t.PrivacyUse, item.PrivacyUse)
                .Set(t => t.ValidMinValue, item.ValidMinValue)
                .Set(t => t.ValidMaxValue, item.ValidMaxValue)
                .Set(t => t.ExtraRanges, item.ExtraRanges)
                .Set(t => t.IsDisabled, item.IsDisabled)
                .Set(t => t.ROS, item.ROS)
                .Set(t => t.OrderNo, item.OrderNo);

                _context.ObservationTypes.UpdateOne(session, filter, entity);

                // Loads the observations that point at this type so that their stored copy of the
                // code and name can follow the edit.
                var iEntities = _context.Observations.AsQueryable().Where(t => t.OTId == item.Id).ToList();
                foreach (var iEntity in iEntities)
                {
                    var entityObservation = Builders<HisObservation>.Update
                    .Set(t => t.OTCode, item.OTCode)
                    .Set(t => t.Name, item.Name);
                    // Each observation is updated by its own Id inside the session, so a failure
                    // on one of them aborts the whole edit, including the type update.
                    _context.Observations.UpdateOne(session, t => t.Id == iEntity.Id, entityObservation);
                }
            }
            catch (Exception ex)
            {
                log4net.LogManager.GetLogger(typeof(PatientRepository)).Fatal(ex);
                // Aborting ends the transaction, so IsInTransaction is false when the finally
                // block runs and nothing is committed.
                session.AbortTransaction();
                return false;
            }
            finally
            {
                // Commits only when the try finished without an exception, because only then is
                // the transaction still open.
                if (session.IsInTransaction)
                    session.CommitTransaction();
            }

            return true;
        }

        /// <summary>
        /// Deletes a single matching document and reports whether one was actually removed;
        /// exceptions propagate to the caller.
        /// </summary>
        public bool RemoveObservationType(ObjectId Id)
        {
            try
            {
                var result = _context.ObservationTypes.DeleteOne(Builders<ObservationType>.Filter.Eq("Id", Id));

                // An unknown Id gives DeletedCount 0 and so false, as does an unacknowledged
                // write.
                return result.IsAcknowledged
                 && result.DeletedCount > 0;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Looks a type up by an external system name and code: both must match the same
        /// ListCodeOtherSystem entry, compared with exact equality.
        /// </summary>
        public ObservationType GetObservationTypeBySystemAndCode(string codeSysem, string code)
        {
            return _context.ObservationTypes.AsQueryable().Where(t => t.ListCodeOtherSystem.Any(en => en.CodeOther.Equals(code) && en.OtherSystem.Equals(codeSysem))).FirstOrDefault();
        }

        /// <summary>
        /// Get-or-create by code and reference system: it returns the existing type when one is
        /// found, and otherwise inserts and returns a new one built from the arguments.
        /// </summary>
        public ObservationType CheckExistAndInsertByReferenceCode(string name, string OTCode, ObservationCategory observationCategory, DataType dataType, ObjectId CreatorId, PrivacyUse privacyUse, string referenceSystem)
        {
            // The code comparison ignores case by upper-casing both sides, while ReferenceSystem
            // must match exactly; "hb" therefore finds a stored "HB" in the same system.
            var item = _context.ObservationTypes.AsQueryable().Where(t => t.OTCode.ToUpper() == OTCode.ToUpper() && t.ReferenceSystem == referenceSystem).FirstOrDefault();
            if (item == null)
            {
                item = new ObservationType();
                item.Id = ObjectId.GenerateNewId();
                item.Name = name;
                // New codes are stored upper-cased, so "hb" becomes "HB", which matches the lookup
                // above on later calls.
                item.OTCode = OTCode.ToUpper();
                item.Unit = string.Empty;
                item.Description = string.Empty;
                item.DataType = dataType;
                item.Category = observationCategory;
                item.CreatorId = CreatorId;
                item.PrivacyUse = privacyUse;
                item.ReferenceSystem = referenceSystem;

                _context.ObservationTypes.InsertOne(item);
            }

            return item;
        }

        /// <summary>
        /// Case-insensitive exact match on OTCode, done by lower-casing both sides; it returns the
        /// first match or null.
        /// </summary>
        public ObservationType GetObservationTypeByOTCode(string otCode)
        {
            return _context.ObservationTypes.AsQueryable().Where(t => t.OTCode.ToLower() == otCode.ToLower()).FirstOrDefault();
        }

        /// <summary>
        /// Each string in the list is compared exactly, letter case included, against OTCode, and
        /// every matching type is returned.
        /// </summary>
        public List<ObservationType> GetObservationTypesByOTCodes(List<string> names)
        {
            return _context.ObservationTypes.AsQueryable().Where(t => names.Contains(t.OTCode)).ToList();
        }

        /// <summary>
        /// Inserts the whole list in one call and returns true when it completes; exceptions
        /// propagate to the caller.
        /// </summary>
        public bool AddManyObservationType(List<ObservationType> lstItem)
        {
            try
            {
                _context.ObservationTypes.InsertMany(lstItem);

                return true;

            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Sets only IsDisabled on the type with this id and leaves every other field as it is.
        /// </summary>
        public bool UpdateStatus(ObjectId id, bool disabled)
        {
            try
            {
                var entity = Builders<ObservationType>.Update.Set(t => t.IsDisabled, disabled);
                _context.ObservationTypes.UpdateOne(t => t.Id == id, entity);
                // The UpdateOne result is not inspected, so true is returned even when no document
                // has this id.
                return true;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
    }
}
