/*
 * Stores doctor reminders in MongoDB, using soft deletion, and writes an HTML-formatted audit
 * entry to ReminderLogs for each create, edit and delete. Every mutation resolves the acting
 * user's full name from Users to stamp the audit entry. Queries use either the typed Reminders
 * collection or raw BsonDocuments from the "Reminder" collection for the text search. Two query
 * and flag pairs drive notifications. GetListReminderBefore pairs with UpdateIsRemindedBefore,
 * which clears TimeRemindBefore, and that makes the reminder eligible for GetListToReminder, which
 * pairs with UpdateToIsReminded.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using DoctorServer.Utilities;
using log4net;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace DoctorServer.Controllers.Repository
{
    public class ReminderRepository : IReminderRepository
    {
        private DatabaseContext _context;

        /// <summary>
        /// Builds the context from the MongoConnectionString and MongoDatabase application
        /// settings, and ToString throws if either key is absent.
        /// </summary>
        public ReminderRepository()
        {
            _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), ConfigurationManager.AppSettings["MongoDatabase"].ToString());
        }

        /// <summary>
        /// Builds the context from injected AppSettings options instead of the configuration file.
        /// </summary>
        public ReminderRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }

        /// <summary>
        /// Soft-deletes the reminder by setting IsDeleted and LastModifiedBy, then records an audit
        /// entry under the reminder's id. Any exception is logged as fatal and yields false. This
        /// includes exceptions from the user lookup or the log insert, and the soft delete already
        /// written is not undone.
        /// </summary>
        public bool DeleteReminder(ObjectId id, ObjectId currentUserId)
        {
            try
            {
                var update = Builders<Reminder>.Update.Set(t => t.IsDeleted, true).Set(t => t.LastModifiedBy, currentUserId);
                _context.Reminders.UpdateOne(t => t.Id.Equals(id), update);

                ReminderLog log = new ReminderLog();
                log.Id = ObjectId.GenerateNewId();
                var user = _context.Users.AsQueryable().Where(t => t.Id.Equals(currentUserId)).FirstOrDefault();
                log.ModifiedBy = user.GetFullName();
                log.ReferId = id;
                log.Content = $"Xóa lời nhắc";
                _context.ReminderLogs.InsertOne(log);
                return true;
            }
            catch (Exception e)
            {
                ILog _logger = LogManager.GetLogger(typeof(ReminderRepository));
                _logger.Fatal(e);
                return false;
            }
        }

        /// <summary>
        /// Returns every audit entry whose ReferId is the given reminder id, in store order with no
        /// sorting.
        /// </summary>
        public List<ReminderLog> GetReminderLogById(ObjectId Id)
        {
            List<ReminderLog> listLog = new List<ReminderLog>();
            return _context.ReminderLogs.AsQueryable().Where(t => t.ReferId.Equals(Id)).ToList();
        }

        /// <summary>
        /// Returns null both for an unknown id and for a soft-deleted reminder.
        /// </summary>
        public Reminder GetReminder(ObjectId id)
        {
            return _context.Reminders.AsQueryable().Where(t => t.Id.Equals(id) && !t.IsDeleted).FirstOrDefault();
        }

        /// <summary>
        /// Unlike the other reads, this includes soft-deleted reminders; it sorts newest ActiveDate
        /// first.
        /// </summary>
        public List<Reminder> GetReminders()
        {
            return _context.Reminders.AsQueryable().OrderByDescending(t => t.ActiveDate).ToList();
        }

        /// <summary>
        /// Loads every non-deleted match into memory before paging. With take 0 or less, all items
        /// come back and total stays 0. With 35 matches, skip 20 and take 10, total is 35 and items
        /// 21 to 30 are returned.
        /// </summary>
        public List<Reminder> GetRemindersOfGroup(ObjectId groupId, int skip, int take, out int total)
        {
            var items = _context.Reminders.AsQueryable().Where(t => t.GroupId.Equals(groupId) && !t.IsDeleted).OrderByDescending(t => t.ActiveDate).ToList();
            total = 0;
            if (take > 0)
            {
                total = items.Count;
                items = items.Skip(skip).Take(take).ToList();
            }
            return items;
        }

        /// <summary>
        /// Same paging rules as GetRemindersOfGroup, keyed on PatientId instead of GroupId.
        /// </summary>
        public List<Reminder> GetRemindersOfPatient(ObjectId patientId, int skip, int take, out int total)
        {
            var items = _context.Reminders.AsQueryable().Where(t => t.PatientId.Equals(patientId) && !t.IsDeleted).OrderByDescending(t => t.ActiveDate).ToList();
            total = 0;
            if (take > 0)
            {
                total = items.Count;
                items = items.Skip(skip).Take(take).ToList();
            }
            return items;
        }

        /// <summary>
        /// Builds an AND of optional filters over raw BsonDocuments, always restricted to the
        /// filter's GroupId and to non-deleted reminders. It then returns one page sorted by
        /// ActiveDate descending. Total counts all matches before Skip and Limit apply.
        /// </summary>
        public List<Reminder> SearchFulltextReminder(ReminderSearchFulltextFilter searchFilter, int score, out int total)
        {
            List<Reminder> results = new List<Reminder>();

            _context.GetCollection("Reminder").Aggregate();
            var filterBuilder = Builders<BsonDocument>.Filter;
            IList<FilterDefinition<BsonDocument>> filterList = new List<FilterDefinition<BsonDocument>>();

            #region Search criteria for manual
            {
                // Each text criterion is trimmed and regex-escaped, so it matches as a literal
                // substring anywhere in the field. Because matching ignores case, the ToUpper and
                // ToLower calls do not change results.
                if (!string.IsNullOrEmpty(searchFilter.PatientCode))
                {
                    string query = ((String)searchFilter.PatientCode).Trim().ToUpper();
                    filterList.Add(
                        Builders<BsonDocument>.Filter.Regex("PatientCode",
                            BsonRegularExpression.Create(new Regex(Regex.Escape(query),
                                RegexOptions.IgnoreCase))));
                }

                if (!string.IsNullOrEmpty(searchFilter.DoctorName))
                {
                    string query = ((String)searchFilter.DoctorName).Trim().ToLower();
                    filterList.Add(
                         Builders<BsonDocument>.Filter.Regex("DoctorName",
                             BsonRegularExpression.Create(new Regex(Regex.Escape(query),
                                 RegexOptions.IgnoreCase))));
                }

                if (!string.IsNullOrEmpty(searchFilter.PatientName))
                {
                    string query = ((String)searchFilter.PatientName).Trim().ToLower();
                    filterList.Add(
                        Builders<BsonDocument>.Filter.Regex("PatientName",
                            BsonRegularExpression.Create(new Regex(Regex.Escape(query),
                                RegexOptions.IgnoreCase))));
                }

                if (!string.IsNullOrEmpty(searchFilter.Title))
                {
                    string query = ((String)searchFilter.Title).Trim().ToLower();
                    filterList.Add(
                        Builders<BsonDocument>.Filter.Regex("Title",
                            BsonRegularExpression.Create(new Regex(Regex.Escape(query),
                                RegexOptions.IgnoreCase))));
                }

                if (!string.IsNullOrEmpty(searchFilter.PatientPhoneNo))
                {
                    string query = ((String)searchFilter.PatientPhoneNo).Trim();
                    filterList.Add(
                        Builders<BsonDocument>.Filter.Regex("PatientPhoneNo",
                            BsonRegularExpression.Create(new Regex(Regex.Escape(query),
                                RegexOptions.IgnoreCase))));
                }


                // DateTime.MinValue and DateTime.MaxValue act as "no bound" sentinels for From and
                // To.
                if (searchFilter.From != DateTime.MinValue)
                {
                    filterList.Add(Builders<BsonDocument>.Filter.Gte("ActiveDate", searchFilter.From));
                }

                if (searchFilter.To != DateTime.MaxValue)
                {
                    // One day is added so a To value at midnight also admits reminders up to and
                    // including the next midnight.
                    filterList.Add(Builders<BsonDocument>.Filter.Lte("ActiveDate", searchFilter.To.AddDays(1)));
                }

                // A Status of -1 or lower means any status.
                if (searchFilter.Status > -1)
                {
                    filterList.Add(Builders<BsonDocument>.Filter.Eq("Status", searchFilter.Status));
                }
            }
            #endregion Search criteria for manual

            filterList.Add(Builders<BsonDocument>.Filter.Eq("GroupId", searchFilter.GroupId));
            filterList.Add(Builders<BsonDocument>.Filter.Eq("IsDeleted", BsonBoolean.False));

            var filter = filterBuilder.And(filterList);
            var items = _context.GetCollection("Reminder").Find(filter);
            total = (int)items.CountDocuments();
            foreach (var item in items.Sort(new BsonDocument { { "ActiveDate", -1 } }).Skip(searchFilter.Skip).Limit(searchFilter.Take).ToList())
            {
                // Each raw document is mapped back to the typed Reminder through the default BSON
                // serializer.
                Reminder r = BsonSerializer.Deserialize<Reminder>(item);
                results.Add(r);
            }
            return results;
        }

        /// <summary>
        /// Forces IsDeleted to false, inserts the reminder and writes a creation audit entry. There
        /// is no try block, so any failure propagates to the caller, possibly after the reminder is
        /// already stored.
        /// </summary>
        public bool InsertReminder(Reminder reminder)
        {
            reminder.IsDeleted = false;
            _context.Reminders.InsertOne(reminder);

            ReminderLog log = new ReminderLog();
            log.Id = ObjectId.GenerateNewId();
            var user = _context.Users.AsQueryable().Where(t => t.Id.Equals(reminder.LastModifiedBy)).FirstOrDefault();
            log.ModifiedBy = user.GetFullName();
            log.ReferId = reminder.Id;
            // User-entered text is HTML-encoded because the log content carries <br/> markup and
            // is built as HTML.
            log.Content = $"Tạo lời nhắc cho người bệnh {WebUtility.HtmlEncode(reminder.PatientName)} lúc {reminder.ActiveDate.ToString("HH:mm - dd/MM/yyyy")} với nội dung {WebUtility.HtmlEncode(reminder.Title)}.<br/>";
            log.Content += $"Người thực hiện: {WebUtility.HtmlEncode(reminder.DoctorName)}.<br/>";
            log.Content += $"Mô tả: {WebUtility.HtmlEncode(reminder.Detail)}.";
            // The lookup in Constants.ReminderBefore is only done for positive minutes. A value
            // with no entry there throws after the reminder itself has been inserted.
            if (reminder.MinutesBeforeReminder > 0)
            {
                log.Content += $"<br/>Thông báo trước: {Constants.ReminderBefore[reminder.MinutesBeforeReminder]}.";
            }
            _context.ReminderLogs.InsertOne(log);

            return true;
        }

        /// <summary>
        /// Reads the stored reminder before overwriting every editable field, then appends one HTML
        /// line to the audit entry per changed field and inserts that entry. An entry is written
        /// even when nothing changed, with empty Content. Exceptions are rethrown rather than
        /// turned into false.
        /// </summary>
        public bool UpdateReminder(Reminder reminder)
        {
            try
            {
                ReminderLog log = new ReminderLog();
                log.Id = ObjectId.GenerateNewId();
                var user = _context.Users.AsQueryable().Where(t => t.Id.Equals(reminder.LastModifiedBy)).FirstOrDefault();
                log.ModifiedBy = user.GetFullName();
                log.Content = "";
                log.ReferId = reminder.Id;

                // This read must come before UpdateOne, or the comparisons below would see the new
                // values.
                var oldItem = _context.Reminders.AsQueryable().Where(t => t.Id.Equals(reminder.Id)).FirstOrDefault();

                var filter = Builders<Reminder>.Filter.Eq(s => s.Id, reminder.Id);
                var update = Builders<Reminder>.Update
                    .Set(s => s.GroupId, reminder.GroupId)
                    .Set(s => s.PatientId, reminder.PatientId)
                    .Set(s => s.DoctorId, reminder.DoctorId)
                    .Set(s => s.PatientName, reminder.PatientName)
                    .Set(s => s.DoctorName, reminder.DoctorName)
                    .Set(s => s.PatientCode, reminder.PatientCode)
                    .Set(s => s.PatientAddress, reminder.PatientAddress)
                    .Set(s => s.PatientPhoneNo, reminder.PatientPhoneNo)
                    .Set(s => s.Title, reminder.Title)
                    .Set(s => s.Detail, reminder.Detail)
                    .Set(s => s.ActiveDate, reminder.ActiveDate)
                    .Set(s => s.MinutesBeforeReminder, reminder.MinutesBeforeReminder)
                    .Set(s => s.TimeRemindBefore, reminder.TimeRemindBefore)
                    .Set(s => s.Status, reminder.Status)
                    .Set(s => s.LastModifiedBy, reminder.LastModifiedBy);

                _context.Reminders.UpdateOne(filter, update);

                // Each check compares the pre-update document with the incoming reminder. The
                // patient and doctor checks compare ids only, so a name change under the same id
                // is not logged.
                if (oldItem.PatientId != reminder.PatientId)
                {
                    log.Content += $"Chỉnh sửa người bệnh thành {WebUtility.HtmlEncode(reminder.PatientName)} - {WebUtility.HtmlEncode(reminder.PatientCode)}.<br />";
                }
                if (oldItem.DoctorId != reminder.DoctorId)
                {
                    log.Content += $"Chỉnh sửa Người thực hiện thành {WebUtility.HtmlEncode(reminder.DoctorName)}.<br />";
                }
                if (oldItem.Title != reminder.Title)
                {
                    log.Content += $"Chỉnh sửa Tên công việc thành \"{WebUtility.HtmlEncode(reminder.Title)}\".<br />";
                }
                if (oldItem.Detail != reminder.Detail)
                {
                    log.Content += $"Chỉnh sửa Mô tả thành \"{WebUtility.HtmlEncode(reminder.Detail)}\".<br />";
                }
                // Dates are compared as minute-precision strings, with the stored value shifted
                // seven hours first, so differences below a minute add no line.
                if ((oldItem.ActiveDate.AddHours(7)).ToString("HH:mm - dd/MM/yyyy") != reminder.ActiveDate.ToString("HH:mm - dd/MM/yyyy"))
                {
                    log.Content += $"Chỉnh sửa Thời gian thực hiện thành {reminder.ActiveDate.ToString("HH:mm - dd/MM/yyyy")}.<br />";
                }
                if (oldItem.MinutesBeforeReminder != reminder.MinutesBeforeReminder)
                {
                    // Like the insert, this indexes Constants.ReminderBefore directly, but it does
                    // so even when the new value is 0.
                    log.Content += $"Chỉnh sửa Thời gian thông báo trước thành {Constants.ReminderBefore[reminder.MinutesBeforeReminder]}.<br />";
                }
                if (oldItem.Status != reminder.Status)
                {
                    log.Content += $"Chỉnh sửa Trạng thái thành {reminder.Status.ToString()}.<br />";
                }
                _context.ReminderLogs.InsertOne(log);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Selects reminders due for the main notification. These have no pending advance notice,
        /// an ActiveDate within the inclusive window, the Doing status, no deletion, and IsReminded
        /// not true.
        /// </summary>
        public List<Reminder> GetListToReminder(DateTime from, DateTime to)
        {
            return _context.Reminders.AsQueryable().Where(t => t.TimeRemindBefore == null && t.ActiveDate >= from &&
            t.ActiveDate <= to && t.Status == ReminderStatus.Doing && t.IsDeleted == false && t.IsReminded != true).ToList();
        }

        /// <summary>
        /// Checks that the reminder exists before setting IsReminded, which removes it from later
        /// GetListToReminder results.
        /// </summary>
        public void UpdateToIsReminded(ObjectId id)
        {
            if (_context.Reminders.AsQueryable().Where(t => t.Id.Equals(id)).FirstOrDefault() != null)
            {
                var update = Builders<Reminder>.Update.Set(t => t.IsReminded, true);
                _context.Reminders.UpdateOne(t => t.Id.Equals(id), update);
            }
        }

        /// <summary>
        /// Selects reminders whose advance-notice time falls within the inclusive window, under the
        /// same status, deletion and IsReminded conditions as GetListToReminder.
        /// </summary>
        public List<Reminder> GetListReminderBefore(DateTime from, DateTime to)
        {
            return _context.Reminders.AsQueryable().Where(t => t.TimeRemindBefore != null && t.TimeRemindBefore >= from &&
            t.TimeRemindBefore <= to && t.Status == ReminderStatus.Doing && t.IsDeleted == false && t.IsReminded != true).ToList();
        }

        /// <summary>
        /// Clears TimeRemindBefore instead of setting a flag. This drops the reminder from
        /// GetListReminderBefore and lets GetListToReminder pick it up when its ActiveDate comes
        /// due.
        /// </summary>
        public void UpdateIsRemindedBefore(ObjectId id)
        {
            if (_context.Reminders.AsQueryable().Where(t => t.Id.Equals(id)).FirstOrDefault() != null)
            {
                var update = Builders<Reminder>.Update.Set(t => t.TimeRemindBefore, null);
                _context.Reminders.UpdateOne(t => t.Id.Equals(id), update);
            }
        }
    }
}
