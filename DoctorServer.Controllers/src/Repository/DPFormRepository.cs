/*
 * Reads and writes MongoDB documents for DPForm, their FormElement rows and Formula records, all
 * through one DatabaseContext. List queries build a FilterDefinition from up to three parts:
 * IsDeleted equal to false, an optional case-insensitive match on Name or UnsignName, and a
 * sharing rule built from RangeSharing, GroupId and CreatorId. Results are sorted by Id descending
 * and paged. Writes use InsertOne or InsertMany, or UpdateOne with a chain of Set operators.
 * UpdateForm with an element list soft-deletes the form's current elements before it inserts the
 * new ones. Only the options constructor sets groupMemberRepository, and the no-group branch of
 * GetListByROSCate calls it.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Utility;
using log4net;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace DoctorServer.Controllers.Repository
{
    public class DPFormRepository : IDPFormRepository
    {
        /// <summary>
        /// Each constructor creates its own context, so each repository instance owns its database
        /// handle.
        /// </summary>
        private readonly DatabaseContext _context;
        /// <summary>
        /// Used only by GetListByROSCate to resolve the groups a user can see when no groupId is
        /// given.
        /// </summary>
        private readonly IGroupMemberRepository groupMemberRepository;

        public DPFormRepository(IOptions<AppSettings> settings, IGroupMemberRepository groupMemberRepository)
        {
            _context = new DatabaseContext(settings);
            this.groupMemberRepository = groupMemberRepository;
        }

        /// <summary>
        /// Reads the MongoConnectionString and MongoDatabase keys from ConfigurationManager app
        /// settings. If either key is missing, the indexer returns null and the ToString call
        /// throws.
        /// </summary>
        public DPFormRepository()
        {
            _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), ConfigurationManager.AppSettings["MongoDatabase"].ToString());
        }

        public DPForm GetById(ObjectId id)
        {
            // Returns null when no form has this Id. Database errors reach the caller.
            return _context.DPForms.AsQueryable().FirstOrDefault(t => t.Id == id);
        }

        /// <summary>
        /// Runs the same lookup as GetById, but any exception is logged at Fatal and turned into
        /// null. A caller cannot tell a missing form from a failed query.
        /// </summary>
        public DPForm GetForm(ObjectId objectId)
        {
            try
            {
                return _context.DPForms.AsQueryable().FirstOrDefault(f => f.Id == objectId);
            }
            catch (Exception ex)
            {
                ILog logger = log4net.LogManager.GetLogger(typeof(DPFormRepository));
                logger.Fatal(ex);
                return null;
            }

        }

        /// <summary>
        /// Lấy Data form theo ROS category cho người tạo form hoặc member trong nhóm (RROS12)
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="RosCateId"></param>
        /// <param name="type"></param>
        /// <param name="skip"></param>
        /// <param name="take"></param>
        /// <returns></returns>
        public List<DPForm> GetListByROSCate(ObjectId userId, ObjectId RosCateId, int? type, ObjectId groupId, int skip, int take)
        {
            List<DPForm> forms = new List<DPForm>();
            try
            {
                // The base condition: soft-deleted forms never match.
                FilterDefinition<DPForm> filterQuery = FilterDefinition<DPForm>.Empty;
                var filterStatusQuery = Builders<DPForm>.Filter.Eq(t => t.IsDeleted, false);
                filterQuery = Builders<DPForm>.Filter.And(filterQuery, filterStatusQuery);


                FilterDefinition<DPForm> filterOrQuery = FilterDefinition<DPForm>.Empty;
                // These names do not follow the values they test. filterSharedAllQuery matches
                // RangeSharing Patient, and filterSharedOfDoctorQuery matches AllDoctor.
                var filterSharedAllQuery = Builders<DPForm>.Filter.Eq(t => t.RangeSharing, PrivacyPolicy.Patient);
                var filterSharedOfDoctorQuery = Builders<DPForm>.Filter.Eq(t => t.RangeSharing, PrivacyPolicy.AllDoctor);

                // With a group, the match is that group's forms of any sharing, AllDoctor
                // forms, and the user's own Patient forms. Patient forms from other creators
                // are not included.
                if (groupId != ObjectId.Empty)
                {
                    var filterGroupQuery = Builders<DPForm>.Filter.Eq(en => en.GroupId, groupId);
                    // An empty userId drops the owner clause, so only the group's forms and
                    // AllDoctor forms match.
                    if (userId != ObjectId.Empty)
                    {
                        FilterDefinition<DPForm> ownerfilterQuery = Builders<DPForm>.Filter.Eq(t => t.CreatorId, userId);
                        var ownerSharedOfDoctorQuery = Builders<DPForm>.Filter.And(ownerfilterQuery, filterSharedAllQuery);
                        filterOrQuery = Builders<DPForm>.Filter.Or(filterGroupQuery, filterSharedOfDoctorQuery, ownerSharedOfDoctorQuery);
                    }
                    else
                        filterOrQuery = Builders<DPForm>.Filter.Or(filterGroupQuery, filterSharedOfDoctorQuery);
                }
                else
                {
                    // Without a groupId, the visible groups come from GetListGroupDoctorNested for
                    // the user. The In filter then matches forms whose GroupId is in that list.
                    var groups = groupMemberRepository.GetListGroupDoctorNested(userId);
                    var groupCanSees = Builders<DPForm>.Filter.In(t => t.GroupId, groups);
                    if (userId != ObjectId.Empty)
                    {
                        var ownerfilterQuery = Builders<DPForm>.Filter.Eq(t => t.CreatorId, userId);
                        var filterShoworOwner = Builders<DPForm>.Filter.And(ownerfilterQuery, filterSharedAllQuery);
                        // Matches the user's own Patient forms, any AllDoctor form, or any form in
                        // a visible group.
                        filterOrQuery = Builders<DPForm>.Filter.Or(filterShoworOwner, filterSharedOfDoctorQuery, groupCanSees);
                    }
                    else
                        filterOrQuery = Builders<DPForm>.Filter.Or(filterSharedOfDoctorQuery, groupCanSees);
                }

                // The ROS category filter applies only when both groupId and RosCateId are set.
                // With groupId empty, RosCateId is ignored and forms of every category are
                // returned.
                if (groupId != ObjectId.Empty && RosCateId != ObjectId.Empty)
                {
                    var filterRosQuery = Builders<DPForm>.Filter.Eq(t => t.ROSCategoryId, RosCateId);
                    filterQuery = Builders<DPForm>.Filter.And(filterQuery, filterOrQuery, filterRosQuery);
                }
                else
                {
                    filterQuery = Builders<DPForm>.Filter.And(filterQuery, filterOrQuery);
                }

                // A null type makes the lifted comparison false, so no type filter is added.
                // Negative values are skipped the same way. Example: type 0 adds Type == 0, while
                // null or -1 adds nothing.
                if (type >= 0)
                {
                    var filterQueryType = Builders<DPForm>.Filter.Eq(t => t.Type, type.Value);
                    filterQuery = Builders<DPForm>.Filter.And(filterQuery, filterQueryType);
                }

                // Sorting by ObjectId descending lists later-created ids first, because an
                // ObjectId begins with its creation timestamp. Skip runs before Limit, so skip 20
                // and take 10 returns the 21st to 30th matches.
                forms = _context.DPForms.Find(filterQuery).Sort(Builders<DPForm>.Sort.Descending(en => en.Id)).Skip(skip).Limit(take).ToList();
            }
            catch (Exception ex)
            {

                throw ex;
            }

            return forms;
        }


        public List<DPForm> GetListDPForm(string search, ObjectId groupId, ObjectId userId, int pageSize, int page, out long total)
        {
            List<DPForm> forms = new List<DPForm>();
            // If a query throws, the exception propagates and total keeps its value of 0.
            total = 0;

            FilterDefinition<DPForm> filterQuery = FilterDefinition<DPForm>.Empty;
            var filterStatusQuery = Builders<DPForm>.Filter.Eq(t => t.IsDeleted, false);

            FilterDefinition<DPForm> filterOrQuery = FilterDefinition<DPForm>.Empty;
            // The trimmed term is regex-escaped, so characters such as '.' or '(' match literally.
            // The result is a case-insensitive substring match on either Name or UnsignName. With
            // no term, filterQuery stays Empty and matches everything.
            if (!string.IsNullOrWhiteSpace(search))
            {
                search = System.Text.RegularExpressions.Regex.Escape(search.Trim());
                filterQuery = Builders<DPForm>.Filter.Regex(en => en.Name, new BsonRegularExpression(new System.Text.RegularExpressions.Regex(search, System.Text.RegularExpressions.RegexOptions.IgnoreCase)));
                var filterNameUnsignQuery = Builders<DPForm>.Filter.Regex(en => en.UnsignName, new BsonRegularExpression(new System.Text.RegularExpressions.Regex(search, System.Text.RegularExpressions.RegexOptions.IgnoreCase)));
                filterQuery = Builders<DPForm>.Filter.Or(filterNameUnsignQuery, filterQuery);
            }

            var filterSharedAllQuery = Builders<DPForm>.Filter.Eq(t => t.RangeSharing, PrivacyPolicy.Patient);
            // Unlike GetListByROSCate, filterSharedOfDoctorQuery here tests CreatorId equal to
            // userId. Combined with the Patient check, it selects the user's own Patient forms.
            var filterSharedOfDoctorQuery = Builders<DPForm>.Filter.Eq(t => t.CreatorId, userId);
            var filterOwnerSharedAllQuery = Builders<DPForm>.Filter.And(filterSharedOfDoctorQuery, filterSharedAllQuery);
            var filterSharedOfDoctorLikeOtherGroupdQuery = Builders<DPForm>.Filter.Eq(t => t.RangeSharing, PrivacyPolicy.AllDoctor);
            var filterSharedAsOtherQuery = Builders<DPForm>.Filter.Eq(t => t.RangeSharing, PrivacyPolicy.OnlyMe);

            if (groupId != ObjectId.Empty)
            {
                var filterGroupQuery = Builders<DPForm>.Filter.Eq(en => en.GroupId, groupId);
                // With a group, the match is that group's forms, AllDoctor forms, or the user's
                // own Patient forms.
                filterOrQuery = Builders<DPForm>.Filter.Or(filterGroupQuery, filterSharedOfDoctorLikeOtherGroupdQuery, filterOwnerSharedAllQuery);
            }
            else
            {
                // Without a group, the match is the user's own Patient forms, AllDoctor
                // forms, or OnlyMe forms.
                filterOrQuery = Builders<DPForm>.Filter.Or(filterOwnerSharedAllQuery, filterSharedOfDoctorLikeOtherGroupdQuery, filterSharedAsOtherQuery);//lấy Form theo share public or theo group mà người tạo đang manager
            }

            // The search, sharing and IsDeleted conditions must all hold.
            filterQuery = Builders<DPForm>.Filter.And(filterQuery, filterOrQuery, filterStatusQuery);

            forms = _context.GetListObjectByQuery(filterQuery, Builders<DPForm>.Sort.Descending(en => en.Id), page, pageSize, "DPForm");
            // The count uses the same filter without paging, so the caller can work out the number
            // of pages.
            total = _context.CountObjectsByQuery(filterQuery, "DPForm");

            return forms;
        }


        public List<DPForm> GetListDPFormByIds(List<ObjectId> ids)
        {
            List<DPForm> lstResult = new List<DPForm>();
            // A null list returns an empty result without querying. An empty list gives an In with
            // no values, which matches nothing.
            if (ids != null)
            {
                FilterDefinition<DPForm> filterQuery = Builders<DPForm>.Filter.In(en => en.Id, ids);
                lstResult = _context.GetListObjectByQuery(filterQuery, "DPForm");
            }
            return lstResult;
        }

        /// <summary>
        /// The form and its elements go in as separate writes, not in one transaction. If
        /// InsertMany throws after InsertOne succeeded, the form stays stored and false is
        /// returned. A null lst also ends in the catch and returns false.
        /// </summary>
        public bool SaveForm(DPForm dpForm, List<FormElement> lst)
        {
            try
            {
                _context.DPForms.InsertOne(dpForm);

                // Elements are inserted only when there are any, because the driver's InsertMany
                // rejects an empty list.
                if (lst.Count > 0)
                {
                    _context.FormElements.InsertMany(lst);
                }

                return true;
            }
            catch (Exception ex)
            {
                ILog logger = log4net.LogManager.GetLogger(typeof(DPFormRepository));
                logger.Fatal(ex);
                return false;
            }
        }

        /// <summary>
        /// Only UnsignName is written, and Name keeps its stored value. True is returned whether or
        /// not any document matched the Id.
        /// </summary>
        public bool UpdateFormName(DPForm dpForm)
        {
            var filter = Builders<DPForm>.Update.Set(t => t.UnsignName, dpForm.UnsignName);
            _context.DPForms.UpdateOne(t => t.Id == dpForm.Id, filter);

            return true;
        }

        /// <summary>
        /// Get all forms in db.
        /// </summary>
        /// <returns></returns>
        public List<DPForm> GetAllForms()
        {
            // Loads the whole collection into memory, including soft-deleted forms.
            return _context.DPForms.AsQueryable().ToList();
        }

        /// <summary>
        /// Cập nhật form (nếu dùng update full lst elements: lstELs luôn >0); (Định nghĩa form template)
        /// </summary>
        /// <returns></returns>
        public bool UpdateForm(DPForm dpForm, List<FormElement> lst)
        {
            //Update Form
            try
            {
                // Overwrites every listed field with the passed form's values, so the caller must
                // send a fully populated form; a null property is written as null. CreatorId,
                // IsDeleted and IsUsed are not touched.
                var filterUpdateform = Builders<DPForm>.Update.Set(t => t.CommonInfos, dpForm.CommonInfos).Set(t => t.Description, dpForm.Description).Set(t => t.Name, dpForm.Name).Set(t => t.UnsignName, dpForm.UnsignName)
                    .Set(t => t.RangeSharing, dpForm.RangeSharing).Set(t => t.ROS, dpForm.ROS).Set(t => t.ROSCategoryId, dpForm.ROSCategoryId).Set(t => t.Pages, dpForm.Pages).Set(t => t.Formulas, dpForm.Formulas)
                    .Set(t => t.GroupId, dpForm.GroupId).Set(t => t.Elements, dpForm.Elements).Set(t => t.Panel, dpForm.Panel).Set(t => t.Type, dpForm.Type);
                _context.DPForms.UpdateOne(t => t.Id == dpForm.Id, filterUpdateform);

                //Update Form elements
                var lstEls = _context.FormElements.AsQueryable().Where(t => t.FormId == dpForm.Id && t.IsDelete == false).ToList();
                foreach (var formElement in lstEls)
                {
                    // Elements are soft-deleted one UpdateOne at a time, stamped with local
                    // DateTime.Now, and never removed. If an update throws partway, earlier
                    // elements stay deleted, the new list is not inserted, and false is returned.
                    var filterUpdateElements = Builders<FormElement>.Update.Set(t => t.DeleteAt, DateTime.Now).Set(t => t.IsDelete, true);
                    _context.FormElements.UpdateOne(t => t.Id == formElement.Id, filterUpdateElements);
                }

                // With an empty lst, the form is left with no active elements.
                if (lst.Count > 0)
                {
                    _context.FormElements.InsertMany(lst);
                }

                return true;
            }
            catch (Exception ex)
            {
                ILog logger = log4net.LogManager.GetLogger(typeof(DPFormRepository));
                logger.Fatal(ex);
                return false;
            }
        }

        /// <summary>
        /// Cập nhật form (nếu dùng update full lst elements: inform && elements luôn >0); (Định nghĩa form template)
        /// </summary>
        /// <returns></returns>
        public bool UpdateForm(DPForm dpForm)
        {
            //Update Form
            try
            {
                // Writes the same field set as the overload above but leaves FormElement rows
                // untouched.
                var filterUpdateform = Builders<DPForm>.Update.Set(t => t.CommonInfos, dpForm.CommonInfos).Set(t => t.Description, dpForm.Description).Set(t => t.Name, dpForm.Name).Set(t => t.UnsignName, dpForm.UnsignName)
                    .Set(t => t.RangeSharing, dpForm.RangeSharing).Set(t => t.ROS, dpForm.ROS).Set(t => t.ROSCategoryId, dpForm.ROSCategoryId).Set(t => t.Pages, dpForm.Pages).Set(t => t.Formulas, dpForm.Formulas)
                    .Set(t => t.GroupId, dpForm.GroupId).Set(t => t.Elements, dpForm.Elements).Set(t => t.Panel, dpForm.Panel).Set(t => t.Type, dpForm.Type);
                _context.DPForms.UpdateOne(t => t.Id == dpForm.Id, filterUpdateform);

                return true;
            }
            catch (Exception ex)
            {
                ILog logger = log4net.LogManager.GetLogger(typeof(DPFormRepository));
                logger.Fatal(ex);
                return false;
            }
        }

        /// <summary>
        /// Sử dụng hay không sử dụng form
        /// </summary>
        /// <param name="dpForm"></param>
        /// <returns></returns>
        public bool UsedForm(DPForm dpForm)
        {
            // Copies IsUsed from the argument, so the same call turns use on or off. It returns
            // true without checking whether a document matched.
            var filter = Builders<DPForm>.Update.Set(t => t.IsUsed, dpForm.IsUsed);
            _context.DPForms.UpdateOne(t => t.Id == dpForm.Id, filter);

            return true;
        }

        /// <summary>
        /// Xóa form
        /// </summary>
        /// <param name="dpForm">IsDeleted True: xóa</param>
        /// <returns></returns>
        public bool DeleteForm(DPForm dpForm)
        {
            // Copies IsDeleted as given: true hides the form from every list query here, and false
            // restores it. Nothing is removed from the collection.
            var filter = Builders<DPForm>.Update.Set(t => t.IsDeleted, dpForm.IsDeleted);
            _context.DPForms.UpdateOne(t => t.Id == dpForm.Id, filter);

            return true;
        }

        /// <summary>
        /// Duyệt và phân trang lấy các Form có thể cập nhật được của Doctors - bao gồm cả Form của mình và Form trong nhóm mình quản lý
        /// </summary>
        /// <param name="search"></param>
        /// <param name="groupId"></param>
        /// <param name="userId"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public List<DPForm> GetListEditableDPForm(string search, ObjectId groupId, ObjectId userId, int pageSize, int page, out long total)
        {
            List<DPForm> forms = new List<DPForm>();
            total = 0;

            FilterDefinition<DPForm> filterQuery = FilterDefinition<DPForm>.Empty;
            var filterStatusQuery = Builders<DPForm>.Filter.Eq(t => t.IsDeleted, false);

            // An unknown userId skips all filtering and returns an empty list with total 0.
            var user = _context.Users.AsQueryable().FirstOrDefault(t => t.Id == userId);
            if (user != null)
            {
                if (!string.IsNullOrWhiteSpace(search))
                {
                    search = System.Text.RegularExpressions.Regex.Escape(search.Trim());
                    filterQuery = Builders<DPForm>.Filter.Regex(en => en.Name, new BsonRegularExpression(new System.Text.RegularExpressions.Regex(search, System.Text.RegularExpressions.RegexOptions.IgnoreCase)));
                    var filterNameUnsignQuery = Builders<DPForm>.Filter.Regex(en => en.UnsignName, new BsonRegularExpression(new System.Text.RegularExpressions.Regex(search, System.Text.RegularExpressions.RegexOptions.IgnoreCase)));
                    filterQuery = Builders<DPForm>.Filter.Or(filterNameUnsignQuery, filterQuery);
                }
                var filterSharedAllQuery = Builders<DPForm>.Filter.Eq(t => t.RangeSharing, PrivacyPolicy.Patient);
                var filterSharedOfDoctorQuery = Builders<DPForm>.Filter.Eq(t => t.CreatorId, userId);
                // Matches forms this user created with RangeSharing Patient.
                var filterOwnerSharedAllQuery = Builders<DPForm>.Filter.And(filterSharedOfDoctorQuery, filterSharedAllQuery);//form đc tạo bởi dr và share for all

                // The user's membership in groupId decides the role. Without a membership record,
                // no forms are fetched.
                var infoCreator = _context.GroupMembers.AsQueryable().FirstOrDefault(t => t.GroupId == groupId && t.UserId == userId);
                if (infoCreator != null)
                {
                    FilterDefinition<DPForm> filterOwnerOrAdminOrManagerQuery = FilterDefinition<DPForm>.Empty;
                    // ROOT and ADMIN members get every form of the group plus their own Patient
                    // forms. Other members get only their own Patient forms.
                    if (infoCreator.RoleType == RoleType.ROOT || infoCreator.RoleType == RoleType.ADMIN)
                    {
                        var filterPublicForOtherGroupdQuery = Builders<DPForm>.Filter.Eq(en => en.GroupId, groupId);
                        filterOwnerOrAdminOrManagerQuery = Builders<DPForm>.Filter.Or(filterPublicForOtherGroupdQuery, filterOwnerSharedAllQuery);
                    }
                    else
                        filterOwnerOrAdminOrManagerQuery = filterOwnerSharedAllQuery;

                    // Doctor users also see AllDoctor forms from any group.
                    if (user.UserType.Contains(UserType.Doctor))
                    {
                        var filterOtherGroupCanSeeForm = Builders<DPForm>.Filter.Eq(t => t.RangeSharing, PrivacyPolicy.AllDoctor);
                        // Example: an ADMIN who is a Doctor matches AllDoctor forms, any form of
                        // groupId, and their own Patient forms. A plain member without the Doctor
                        // type matches only their own Patient forms.
                        filterOwnerOrAdminOrManagerQuery = Builders<DPForm>.Filter.Or(filterOtherGroupCanSeeForm, filterOwnerOrAdminOrManagerQuery);
                    }
                    // The search filter and IsDeleted false are combined with the role-based rule.
                    filterQuery = Builders<DPForm>.Filter.And(filterQuery, filterOwnerOrAdminOrManagerQuery, filterStatusQuery);
                    forms = _context.GetListObjectByQuery(filterQuery, Builders<DPForm>.Sort.Descending(en => en.Id), page, pageSize, "DPForm");
                }

                total = _context.CountObjectsByQuery(filterQuery, "DPForm");
            }

            return forms;
        }


        /// <summary>
        /// Hiển thị tất cả các Form trong 1 nhóm - theo đặc tả (RF203) - ngoài SHARE_AS_OTHER
        /// </summary>
        /// <param name="search"></param>
        /// <param name="groupId"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public List<DPForm> GetListDPFormForGroup(string search, ObjectId groupId, int pageSize, int page, out long total)
        {
            List<DPForm> forms = new List<DPForm>();
            total = 0;

            FilterDefinition<DPForm> filterQuery = FilterDefinition<DPForm>.Empty;
            var filterStatusQuery = Builders<DPForm>.Filter.Eq(t => t.IsDeleted, false);

            FilterDefinition<DPForm> filterOrQuery = FilterDefinition<DPForm>.Empty;
            if (!string.IsNullOrWhiteSpace(search))
            {
                search = System.Text.RegularExpressions.Regex.Escape(search.Trim());
                filterQuery = Builders<DPForm>.Filter.Regex(en => en.Name, new BsonRegularExpression(new System.Text.RegularExpressions.Regex(search, System.Text.RegularExpressions.RegexOptions.IgnoreCase)));
                var filterNameUnsignQuery = Builders<DPForm>.Filter.Regex(en => en.UnsignName, new BsonRegularExpression(new System.Text.RegularExpressions.Regex(search, System.Text.RegularExpressions.RegexOptions.IgnoreCase)));
                filterQuery = Builders<DPForm>.Filter.Or(filterNameUnsignQuery, filterQuery);
            }

            // Despite its name, filterSharedAllQuery matches RangeSharing AllDoctor, not Patient.
            var filterSharedAllQuery = Builders<DPForm>.Filter.Eq(t => t.RangeSharing, PrivacyPolicy.AllDoctor);
            var filterGroupQuery = Builders<DPForm>.Filter.Eq(en => en.GroupId, groupId);

            // Forms of this group match with any sharing value. Forms from other groups match only
            // when they are AllDoctor.
            filterOrQuery = Builders<DPForm>.Filter.Or(filterGroupQuery, filterSharedAllQuery);

            filterQuery = Builders<DPForm>.Filter.And(filterQuery, filterOrQuery, filterStatusQuery);

            // Same paging and count pattern as GetListDPForm, applied to the group-only rule.
            forms = _context.GetListObjectByQuery(filterQuery, Builders<DPForm>.Sort.Descending(en => en.Id), page, pageSize, "DPForm");
            total = _context.CountObjectsByQuery(filterQuery, "DPForm");

            return forms;
        }

        /// <summary>
        /// Hàm thêm mới hoặc cập nhật Formula cho Form - Được sử dụng ở cả Form và Physical Case (formula có thể chứa Observation Var).
        /// </summary>
        /// <param name="formula"></param>
        /// <returns></returns>
        public ObjectId SaveFormula(Formula formula)
        {
            // An empty Id means a new formula. On insert the driver generates an ObjectId for the
            // empty Id, so the returned value is the new id.
            if (formula.Id == ObjectId.Empty)
                _context.Formulas.InsertOne(formula);
            else
            {
                // An existing formula gets only Name, Script, ObservationTypeId and Variables
                // replaced. If no document has that Id, nothing is written and the Id is still
                // returned.
                var filter = Builders<Formula>.Update.Set(t => t.Name, formula.Name).Set(t => t.Script, formula.Script).Set(t => t.ObservationTypeId, formula.ObservationTypeId).Set(t => t.Variables, formula.Variables);
                _context.Formulas.UpdateOne(t => t.Id == formula.Id, filter);
            }

            return formula.Id;
        }

        public Formula GetFormulaById(ObjectId objectId)
        {
            // Returns null when no formula has this Id.
            return _context.Formulas.AsQueryable().FirstOrDefault(t => t.Id == objectId);
        }

        public List<Formula> GetFormulaByIds(List<ObjectId> ids)
        {
            // The Contains check is sent to the server as an In match. Ids with no formula are
            // simply absent from the result, so its length can be less than the input's.
            return _context.Formulas.AsQueryable().Where(t => ids.Contains(t.Id)).ToList();
        }

        public ObjectId AddFormula(Formula formula)
        {
            // Always inserts, with no check for an existing Id. Inserting a formula whose Id is
            // already stored fails with a duplicate key error that reaches the caller.
            _context.Formulas.InsertOne(formula);

            return formula.Id;
        }
    }
}
