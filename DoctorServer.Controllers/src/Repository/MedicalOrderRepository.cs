/*
 * Stores and reads medical order templates and orders attached to visits in MongoDB, through a
 * DatabaseContext built from the app settings. Templates are soft-deleted with an IsDeleted flag,
 * and template reads skip flagged ones; visit-order reads have no such filter. A visit order takes
 * its patient and group from the visit and, when a template id is given, its Type from that
 * template. Each later status change appends an entry to the order's OrderResponse history,
 * labelled by GetStatusOrderResponse and naming the modifying user. The paged list methods apply
 * optional filters, count the matches, then sort newest first by CreatedDate and page.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DoctorServer.Controllers.Repository
{
    public class MedicalOrderRepository : IMedicalOrderRepository
    {
        /// <summary>
        /// Each repository instance builds its own DatabaseContext in the constructor, and every
        /// method reads and writes through it.
        /// </summary>
        private readonly DatabaseContext _context;

        public MedicalOrderRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }
        /// <summary>
        /// Builds a new visit order from the given fields plus data looked up from the visit and,
        /// optionally, the template, then inserts it and returns true; exceptions are rethrown to
        /// the caller.
        /// </summary>
        public async Task<bool> AddMedicalOrder2Visit(ObjectId visitId, ObjectId medicalOrderId, string name, string desc, ObjectId executorId, DateTime? executeDate, ObjectId creatorId)
        {
            try
            {
                //GET Full Information
                MedicalOrderVisit order = new MedicalOrderVisit();
                order.Id = ObjectId.GenerateNewId();

                //GET Information Visit
                var visit = _context.Visits.AsQueryable().Where(t => t.Id == visitId).FirstOrDefault();
                if (visit != null)
                {
                    order.GroupId = visit.GroupId;
                }
                ObjectId patientId = visit.PatientId;

                //Get Information
                order.VisitId = visitId;
                order.PatientId = patientId;
                order.MedicalOrderId = medicalOrderId;
                order.Name = name;
                order.Description = desc;
                // ObjectId.Empty means the order has no template, so Type keeps its default value
                // instead of being copied from a template.
                if (medicalOrderId != ObjectId.Empty)
                {
                    var medicalOrder = _context.MedicalOrders.AsQueryable().Where(t => t.Id == medicalOrderId).FirstOrDefault();
                    order.Type = medicalOrder.Type;
                }
                order.CreatorId = creatorId;
                order.ExecutorId = executorId;
                order.ExecuteDate = executeDate;
                // CreatedDate is local server time; the CreatedDate day filter in
                // GetListMedicalOrderVisitByGroupId compares against this value.
                order.CreatedDate = DateTime.Now;
                // Every new visit order starts as Pending with an empty history. Entries are
                // added only by UpdateMedicalOrder2Visit.
                order.Status = MedicalOrderStatus.Pending;
                order.OrderResponse = new List<MedicalOrderResponse>();

                await _context.MedicalOrderVisits.InsertOneAsync(order);
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public async Task<bool> AddOrder(MedicalOrder order)
        {
            try
            {
                await _context.MedicalOrders.InsertOneAsync(order);
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Soft delete that only sets IsDeleted, so GetById, GetList and GetMedicalOrderByGroupId
        /// stop returning the template. Only order.Id is read from the argument, and true is
        /// returned whether or not a document matched.
        /// </summary>
        public async Task<bool> DeleteOrder(MedicalOrder order)
        {
            try
            {
                var update = Builders<MedicalOrder>.Update
                    .Set(t => t.IsDeleted, true);

                _context.MedicalOrders.UpdateOne(t => t.Id == order.Id, update);
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns null when no template has this id or when the matching one is soft-deleted.
        /// </summary>
        public MedicalOrder GetById(ObjectId id)
        {
            return _context.MedicalOrders.AsQueryable().Where(t => t.Id == id
                                                                && !t.IsDeleted).FirstOrDefault();
        }

        public List<MedicalOrder> GetList(OrderFilter filter, out long total)
        {
            var entities = _context.MedicalOrders.AsQueryable().Where(t => !t.IsDeleted);

            #region Filter
            if (!string.IsNullOrEmpty(filter.keyword))
            {
                // The stored name is lowercased before the substring test, while the keyword is
                // used exactly as passed in.
                entities = entities.Where(t => t.Name.ToLower().Contains(filter.keyword));
            }
            if (filter.type.HasValue)
            {
                entities = entities.Where(t => t.Type == filter.type);
            }
            #endregion

            //GET Total
            total = entities.Count();

            var orders = entities
                        .OrderByDescending(t => t.CreatedDate)
                        .Skip(filter.skip)
                        .Take(filter.take)
                        .ToList();

            return orders;
        }

        /// <summary>
        /// Returns every matching template without sorting or paging. With ObjectId.Empty, only
        /// non-deleted templates whose Privacy is All are returned.
        /// </summary>
        public List<MedicalOrder> GetMedicalOrderByGroupId(ObjectId groupId)
        {
            var entities = _context.MedicalOrders.AsQueryable().Where(t => !t.IsDeleted && t.Privacy == OrderPrivacy.All);

            #region Filter GroupId
            // A non-empty group id replaces the public-only query. It also admits Internal
            // templates whose GroupIds contain that group.
            if (groupId != ObjectId.Empty)
            {
                entities = _context.MedicalOrders.AsQueryable()
                    .Where(t => !t.IsDeleted 
                    && (t.Privacy == OrderPrivacy.All 
                    || (t.Privacy == OrderPrivacy.Internal && t.GroupIds.Contains(groupId))));
            }
            #endregion

            var orders = entities.ToList();

            return orders;
        }

        /// <summary>
        /// Returns all of the patient's visit orders in every status, unsorted and unpaged.
        /// </summary>
        public List<MedicalOrderVisit> GetMedicalOrderByPatientId(ObjectId patientId)
        {
            var orderVisit = _context.MedicalOrderVisits.AsQueryable().Where(t => t.PatientId == patientId).ToList();

            return orderVisit;
        }

        /// <summary>
        /// Returns all orders for the visit in every status, unsorted and unpaged.
        /// </summary>
        public List<MedicalOrderVisit> GetMedicalOrderByVisitId(ObjectId visitId)
        {
            var orderVisits = _context.MedicalOrderVisits.AsQueryable().Where(t => t.VisitId == visitId).ToList();

            return orderVisits;
        }

        /// <summary>
        /// Overwrites the editable fields and stamps ModifierId and ModifiedDate. Status and the
        /// OrderResponse history are left untouched, and true is returned whether or not an order
        /// matched Id.
        /// </summary>
        public async Task<bool> UpdateInfoMedicalOrder2Visit(ObjectId Id, OrderType type, string name, string desc, ObjectId executorId, DateTime? executeDate, ObjectId modifierId)
        {
            try
            {
                var update = Builders<MedicalOrderVisit>.Update
                            .Set(t => t.Type, type)
                            .Set(t => t.Name, name)
                            .Set(t => t.Description, desc)
                            .Set(t => t.ExecutorId, executorId)
                            .Set(t => t.ExecuteDate, executeDate)
                            .Set(t => t.ModifierId, modifierId)
                            .Set(t => t.ModifiedDate, DateTime.Now);

                _context.MedicalOrderVisits.UpdateOne(t => t.Id == Id, update);
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Changes an order's status and records the change as a new history entry. The entry's
        /// Request holds the order's own id as a string, and Who stays unset when modifierId
        /// matches no user.
        /// </summary>
        public async Task<bool> UpdateMedicalOrder2Visit(ObjectId Id, MedicalOrderStatus status, DateTime? executeDate, string otherInfo, ObjectId modifierId)
        {
            try
            {
                //Push History
                MedicalOrderResponse historyStatus = new MedicalOrderResponse();
                historyStatus.Request = Id.ToString();
                historyStatus.Date = executeDate;
                historyStatus.OrderStatus = GetStatusOrderResponse(status);
                var user = _context.Users.AsQueryable().Where(t => t.Id == modifierId).FirstOrDefault();
                if (user != null)
                {
                    historyStatus.Who = user.GetFullName();
                }
                historyStatus.Description = otherInfo;

                // The current history list is read, extended in memory and then written back whole
                // in the same update as the status. Entries therefore stay in the order in which
                // they were read here, with the new one last.
                var medicalOrder = _context.MedicalOrderVisits.AsQueryable().Where(t => t.Id == Id).FirstOrDefault().OrderResponse;
                medicalOrder.Add(historyStatus);

                var update = Builders<MedicalOrderVisit>.Update
                            .Set(t => t.Status, status)
                            .Set(t => t.ExecuteDate, executeDate)
                            .Set(t => t.OtherInfo, otherInfo)
                            .Set(t => t.ModifierId, modifierId)
                            .Set(t => t.OrderResponse, medicalOrder)
                            .Set(t => t.ModifiedDate, DateTime.Now);

                _context.MedicalOrderVisits.UpdateOne(t => t.Id == Id, update);
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Maps each of the four known statuses to a fixed display label that is stored in the
        /// history entry; any other value yields an empty string.
        /// </summary>
        private string GetStatusOrderResponse(MedicalOrderStatus status)
        {
            switch (status)
            {
                case MedicalOrderStatus.Pending:
                    return "Chưa thực hiện";
                case MedicalOrderStatus.Completed:
                    return "Đã thực hiện";
                case MedicalOrderStatus.Cancelled:
                    return "Đã hủy";
                case MedicalOrderStatus.Rejected:
                    return "Đã từ chối";
                default:
                    return "";
            }
        }

        public async Task<bool> UpdateOrder(MedicalOrder order)
        {
            try
            {
                var result = await _context.MedicalOrders.ReplaceOneAsync(n => n.Id.Equals(order.Id), order, new UpdateOptions { IsUpsert = true });
                // Replaces the whole template by Id and inserts it when none matches. True comes
                // back only when the write is acknowledged and an existing document was modified,
                // so an upsert that inserts a new document reports ModifiedCount 0 and returns
                // false.
                return result.IsAcknowledged && result.ModifiedCount > 0;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Pages the visit orders of one group. The GroupId match always applies, and each optional
        /// filter narrows the result further.
        /// </summary>
        public List<MedicalOrderVisit> GetListMedicalOrderVisitByGroupId(OrderFilterByGroupId filter, out long total)
        {
            //GET BY GROUPID
            var entities = _context.MedicalOrderVisits.AsQueryable().Where(t => t.GroupId == filter.GroupId);

            #region Filter
            if (filter.Status != null)
            {
                entities = entities.Where(t => t.Status == filter.Status);
            }
            // An ExecutorId of ObjectId.Empty is treated the same as null, meaning no executor
            // filter.
            if(filter.ExecutorId != null && filter.ExecutorId != ObjectId.Empty)
            {
                entities = entities.Where(t => t.ExecutorId == filter.ExecutorId);
            }
            if (filter.ExecuteDate != null)
            {
                // Builds a window over the calendar day of the given date, from 00:00:00 to
                // 23:59:59, so the time part of the input is ignored; an input at 14:30 matches
                // orders executed at any time that day up to 23:59:59.
                DateTime timestart = new DateTime(filter.ExecuteDate.Value.Year, filter.ExecuteDate.Value.Month, filter.ExecuteDate.Value.Day);
                DateTime timeend = new DateTime(filter.ExecuteDate.Value.Year, filter.ExecuteDate.Value.Month, filter.ExecuteDate.Value.Day).AddHours(23).AddMinutes(59).AddSeconds(59);
                entities = entities.Where(t => t.ExecuteDate >= timestart && t.ExecuteDate <= timeend);
            }
            if (filter.Type != null)
            {
                entities = entities.Where(t => t.Type == filter.Type);
            }
            if (!string.IsNullOrEmpty(filter.Keyword))
            {
                entities = entities.Where(t => t.Name.ToLower().Contains(filter.Keyword));
            }
            if (filter.CreatedDate != null)
            {
                // Same day window as for ExecuteDate, applied to CreatedDate, which
                // AddMedicalOrder2Visit sets from local server time.
                DateTime timestart = new DateTime(filter.CreatedDate.Value.Year, filter.CreatedDate.Value.Month, filter.CreatedDate.Value.Day);
                DateTime timeend = new DateTime(filter.CreatedDate.Value.Year, filter.CreatedDate.Value.Month, filter.CreatedDate.Value.Day).AddHours(23).AddMinutes(59).AddSeconds(59);
                entities = entities.Where(t => t.CreatedDate >= timestart && t.CreatedDate <= timeend);
            }
            #endregion

            //GET Total
            total = entities.Count();

            var orders = entities
                        .OrderByDescending(t => t.CreatedDate)
                        .Skip(filter.Skip)
                        .Take(filter.Take)
                        .ToList();

            return orders;
        }
    }
}
