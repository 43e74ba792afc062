using MongoDB.Bson;
using MongoDB.Driver;
using System.Collections.Generic;
using System.Linq;
using System;
using Microsoft.Extensions.Options;
using System.Text.RegularExpressions;
using Group = DoctorServer.Models.Group;
using DoctorServer.Models;
using DoctorServer.Utilities;
using DoctorServer.Models.Response;
using DoctorServer.Controllers.Interface;
using System.Configuration;
using log4net;

namespace DoctorServer.Controllers.Repository
{
    public class TreatmentProcessRepository : DoctorServer.Controllers.Interface.ITreatmentProcessRepository
    {
        private readonly DatabaseContext _context = null;

        public TreatmentProcessRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }
        public TreatmentProcessRepository()
        {
            // Both settings must exist, or ToString on the missing value throws.
            _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), 
                                        ConfigurationManager.AppSettings["MongoDatabase"].ToString());
        }

        /// <summary>
        /// Tìm kiếm liệu trình
        /// </summary>
        /// <param name="textSearch">từ khóa cần tìm</param>
        /// <param name="skip">vị trí bắt đâu</param>
        /// <param name="take">số lượng cần lấy</param>
        /// <param name="total">Tổng số phần tử trả về</param>
        /// <param name="curUserId">id người dùng hiện tại</param>
        /// <param name="groupId">id group của người dùng hiện tại</param>
        /// <param name="fromAdminPage">true: lấy tất cả liệu trình, false: lấy liệu trong group của bệnh nhân hoặc của mình</param>
        public List<TreatmentProcess> GetTreatmentProcessByFilter(string textSearch, int skip, int take, out long total, ObjectId curUserId, ObjectId groupId, bool fromAdminPage)
        {
            
            var result = new List<TreatmentProcess>();
            if (fromAdminPage)
            {
                // The admin page gets every plan, whatever its privacy, disabled state or
                // textSearch.
                result = _context.TreatmentProcesses.AsQueryable().ToList();
            }
            else
            {
                var filters = Builders<TreatmentProcess>.Filter.Empty;
                if (!string.IsNullOrEmpty(textSearch))
                {
                    // Regex.Escape makes the search text match literally, ignoring case, anywhere
                    // inside Title.
                    var filterTitle = Builders<TreatmentProcess>.Filter.Regex(en => en.Title, BsonRegularExpression.Create(new Regex(Regex.Escape(textSearch), RegexOptions.IgnoreCase)));
                    filters = Builders<TreatmentProcess>.Filter.And(filters, filterTitle);
                }
                var filterMe = Builders<TreatmentProcess>.Filter.And(Builders<TreatmentProcess>.Filter.Eq(en => en.CreatorId, curUserId), Builders<TreatmentProcess>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.OnlyMe));
                // The caller's group plans are loaded first and only their ids go into the $in
                // filter. If the group has no plans, that branch matches nothing, leaving only own
                // private and public plans.
                var treatmentIdsInGroup = GetListTreatmentProccessByGroupId(groupId).Select(en => en.Id);
                var filterPrivacySharedGroup = Builders<TreatmentProcess>.Filter.And(Builders<TreatmentProcess>.Filter.In(en => en.Id, treatmentIdsInGroup), Builders<TreatmentProcess>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.Group)); // lấy những bài viết chế độ Group
                var filterPublic = Builders<TreatmentProcess>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.System);
                // A plan is visible if it is the caller's own OnlyMe plan, a Group plan
                // tagged with the caller's group, or System.
                var filterPrivacy = Builders<TreatmentProcess>.Filter.Or(filterMe, filterPrivacySharedGroup, filterPublic);
                filters = Builders<TreatmentProcess>.Filter.And(filters, filterPrivacy);
                result = _context.GetListObjectByQuery(filters, "TreatmentProcess");
            }

            // Total is taken before paging, so it counts every match. For example, 45 matches with
            // skip 20 and take 10 give total 45 and the 21st to 30th newest plans.
            total = result.Count;

            // Sorting and paging run in memory after all matches are loaded.
            return result.OrderByDescending(en => en.ModifiedDate).Skip(skip).Take(take).ToList();
        }
        /// <summary>
        /// Lấy tất cả liệu trình
        /// </summary>
        public List<BaseItemResponse> GetAllTreatmentProcess (ObjectId curUserId, ObjectId groupId)
        {
            // Only enabled plans are offered for selection, under the same visibility rules as the
            // search.
            var filters = Builders<TreatmentProcess>.Filter.Eq(en => en.Disabled, false);
            var filterMe = Builders<TreatmentProcess>.Filter.And(Builders<TreatmentProcess>.Filter.Eq(en => en.CreatorId, curUserId), Builders<TreatmentProcess>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.OnlyMe));
            var treatmentIdsInGroup = GetListTreatmentProccessByGroupId(groupId).Select(en => en.Id);
            var filterPrivacySharedGroup = Builders<TreatmentProcess>.Filter.And(Builders<TreatmentProcess>.Filter.In(en => en.Id, treatmentIdsInGroup), Builders<TreatmentProcess>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.Group)); // lấy những bài viết chế độ Group
            var filterPublic = Builders<TreatmentProcess>.Filter.Eq(en => en.PrivacyUse, PrivacyUse.System);
            var filterPrivacy = Builders<TreatmentProcess>.Filter.Or(filterMe, filterPrivacySharedGroup, filterPublic);
            filters = Builders<TreatmentProcess>.Filter.And(filters, filterPrivacy);
            // Each plan is reduced to its id as a string and its Title.
            return _context.GetListObjectByQuery(filters, "TreatmentProcess")
                .Select(item => new BaseItemResponse
                {
                    Id = item.Id.ToString(),
                    Name = item.Title
                }).ToList();
        }

        /// <summary>
        /// Lấy 1 liệu trình theo Id
        /// </summary>
        /// <param name="id">Id của liệu trình</param>
        public TreatmentProcess GetTreatmentProcessById(ObjectId id)
        {
            return _context.TreatmentProcesses.AsQueryable<TreatmentProcess>().Where(en => en.Id == id).FirstOrDefault();
        }
        /// <summary>
        /// Tạo mới một liệu trình
        /// </summary>
        /// <param name="request">Dữ liệu</param>
        public bool CreateTreatmentProcess(TreatmentProcess request)
        {
            try
            {
                _context.TreatmentProcesses.InsertOne(request);
            }
            catch (Exception ex)
            {
                LogManager.GetLogger(typeof(TreatmentProcessRepository)).Fatal("Exception in CreateTreatmentProcess, title: " + request.Title, ex);
                // The failure is logged with the plan title, then rethrown so the caller sees it.
                throw ex;
            }
            return true;
        }
        /// <summary>
        /// Cập nhật một liệu trình
        /// </summary>
        /// <param name="id">Id liệu trình cần thay đổi</param>
        /// <param name="request">Dữ liệu cần thay đổi</param>
        public bool UpdateTreatmentProcess(ObjectId id, TreatmentProcess request)
        {
            try
            {
                // A missing id leaves the store unchanged, and the method still returns true.
                var treatment = _context.TreatmentProcesses.AsQueryable().Where(en => en.Id == id).FirstOrDefault();
                if (treatment != null)
                {
                    // Only these fields are overwritten. CreatorId, GroupIds and Disabled keep
                    // their stored values.
                    var update = Builders<TreatmentProcess>.Update
                    .Set(t => t.Title, request.Title)
                    .Set(t => t.Description, request.Description)
                    .Set(t => t.PrivacyUse, request.PrivacyUse)
                    .Set(t => t.ReminderSamples, request.ReminderSamples)
                    .Set(t => t.ClinicalInfoForms, request.ClinicalInfoForms)
                    .Set(t => t.IsAutoEnd, request.IsAutoEnd)
                    .Set(t => t.DayEnd, request.DayEnd);

                    _context.TreatmentProcesses.UpdateOne(en => en.Id == treatment.Id, update);
                }

            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the caller gets true whether or not the
                // update ran.
                LogManager.GetLogger(typeof(TreatmentProcessRepository)).Fatal(ex);
            }
            return true;
        }
        /// <summary>
        /// Xóa một liệu trình
        /// </summary>
        /// <param name="id">Id liệu trình</param>
        public bool DeleteTreatmentProcess(ObjectId id)
        {
            // DeleteOne removes at most one document. An unknown id raises no error.
            var update = _context.TreatmentProcesses.DeleteOne(en => en.Id == id);
            return true;
        }
        public List<Group> GetGroupShare(List<ObjectId> ids)
        {
            return _context.Groups.AsQueryable().Where(en => ids.Contains(en.Id)).ToList();
        }
        public List<TreatmentProcess> GetListTreatmentProccessByGroupId(ObjectId groupId)
        {
            // Matches plans whose GroupIds array holds groupId.
            return _context.TreatmentProcesses.AsQueryable().Where(en => en.GroupIds.Contains(groupId)).ToList();
        }
        /// <summary>
        /// Cập nhật trạng thái Hoạt động hay không của liệu trình(admin dùng)
        /// </summary>
        /// <param name="id">id của liệu trình cần cập nhật</param>
        /// <param name="disabled">True: không hoạt động, False: có hoạt động</param>
        public bool UpdateStatus(ObjectId id, bool disabled)
        {
            try
            {
                var treatment = _context.TreatmentProcesses.AsQueryable().Where(en => en.Id == id).FirstOrDefault();
                if (treatment != null)
                {
                    var update = Builders<TreatmentProcess>.Update
                    .Set(t => t.Disabled, disabled);

                    _context.TreatmentProcesses.UpdateOne(en => en.Id == treatment.Id, update);
                }

            }
            catch (Exception ex)
            {
                LogManager.GetLogger(typeof(TreatmentProcessRepository)).Fatal(ex);
            }
            return true;
        }
    }
}
