/*
 * Stores and reads medical appointments and their change-log entries in MongoDB collections
 * reached through a context built from the app settings. Reads are LINQ queries over those
 * collections, and the paged listings count the filtered set before they order and slice it.
 * Inserts and updates write the appointment first and then add one log document whose ReferId is
 * the appointment's Id, which is how GetById later finds that history. Updates read the stored
 * copy before overwriting it and compare old against new values to build the log text. Deletion is
 * not supported.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Utilities;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using StackExchange.Redis;
using System;
using System.Collections.Generic;
using System.Linq;


namespace DoctorServer.Controllers.Repository
{
    public class MedicalAppointmentRepository : IMedicalAppointmentRepository
    {
        /// <summary>
        /// Built once per repository instance from the injected settings; every query and write
        /// below goes through it.
        /// </summary>
        private readonly DatabaseContext _context;
        public MedicalAppointmentRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }
        /// <summary>
        /// Returns false when any appointment already holds this visit id, so this method links a
        /// visit to at most one appointment. It also returns false when the appointment id matches
        /// nothing. Otherwise it sets VisitId alone and returns true.
        /// </summary>
        public bool AddVisitToAppointment(ObjectId visitId, ObjectId appoitmentId)
        {
            // The whole matching list is loaded, but only whether it is empty decides the result.
            var visits = _context.MedicalAppointments.AsQueryable().Where(t => t.VisitId == visitId).ToList();
            if(visits != null && visits.Count > 0)
            {
                return false;
            }

            var appoitment = _context.MedicalAppointments.AsQueryable().Where(t => t.Id == appoitmentId).FirstOrDefault();
            if(appoitment != null)
            {
                var update = Builders<MedicalAppointment>.Update.Set(t => t.VisitId, visitId);

                _context.MedicalAppointments.UpdateOne(t=>t.Id== appoitment.Id, update);
                return true;
            }
            return false;
        }

        public bool DeleteAppointment(MedicalAppointment item)
        {
            // Always throws, so callers cannot remove appointments through this repository.
            throw new NotSupportedException();
        }

        public List<AppointmentLog> GetAppointmentLogById(ObjectId Id)
        {
            List<AppointmentLog> logs = new List<AppointmentLog>();
            // Returns every log whose ReferId equals the given appointment id, in no set order, or
            // an empty list when there are none.
            logs = _context.AppointmentLogs.AsQueryable().Where(t => t.ReferId == Id).ToList();
            return logs;
        }

        public MedicalAppointment GetById(ObjectId id)
        {
            var item = _context.MedicalAppointments.AsQueryable().Where(t => t.Id == id).FirstOrDefault();


            // Logs are attached only to a found appointment; a missing id returns null.
            if (item != null)
            {
                item.Logs = GetAppointmentLogById(id);
            }
            return item;
        }

        /// <summary>
        /// The filters are ANDed together, and each text filter is skipped when its argument is
        /// null or empty. The name filter matches a substring of either FullName or FullNameTV.
        /// </summary>
        public List<MedicalAppointment> GetListByGroup(ObjectId GrouId , string patientName , string patientCode , string patientPhone , int skip, int take, out long count)
        {
            var items = _context.MedicalAppointments.AsQueryable().Where(t => t.GroupId == GrouId);
            if (!string.IsNullOrEmpty(patientName))
            {
                items = items.Where(t => t.FullName.Contains(patientName) || t.FullNameTV.Contains(patientName));
            }
            if (!string.IsNullOrEmpty(patientCode))
            {
                items = items.Where(t => t.PatientCode.Contains(patientCode));
            }
            if (!string.IsNullOrEmpty(patientPhone))
            {
                items = items.Where(t => t.PhoneNo.Contains(patientPhone));
            }
            // The count covers every match before paging. With 45 matches, skip 20 and take 10, it
            // returns matches 21 to 30 in newest-CreatedDate order, and count is 45.
            count = items.Count();
            return items.OrderByDescending(t=>t.CreatedDate).Skip(skip).Take(take).ToList();
        }



        public List<MedicalAppointment> GetListByUser(ObjectId UserId, int skip, int take, out long count)
        {
            var items = _context.MedicalAppointments.AsQueryable().Where(t => t.UserId == UserId);
            count = items.Count();
            // Same paging as the group listing, but the latest appointment date comes first rather
            // than the newest creation.
            return items.OrderByDescending(t=>t.DateAppointment).Skip(skip).Take(take).ToList();
        }

        public bool InsertAppointment(MedicalAppointment item)
        {
            try
            {
                // ReferId below reads item.Id after this insert, so the log points at the id the
                // stored document carries.
                _context.MedicalAppointments.InsertOne(item);

                AppointmentLog log = new AppointmentLog();
                log.Id = ObjectId.GenerateNewId();
                // This fixed label is the author when no acting user is set. A non-empty
                // LastModified replaces it with that user's Username.
                log.ModifiedBy = "Khách hàng";
                if(item.LastModified != ObjectId.Empty)
                {
                    var modifiedUser = _context.Users.AsQueryable().Where(t => t.Id == item.LastModified).FirstOrDefault();
                    log.ModifiedBy = modifiedUser.Username;
                }
                // The date is written as dd/MM/yyyy, and hour and minute are each padded to two
                // digits, so hour 9 and minute 5 become 09:05. This needs DateAppointment to have
                // a value.
                log.Content = "Đăng ký khám ngày " + item.DateAppointment.Value.ToString("dd/MM/yyyy") + " lúc "+$"{item.HourAppointment:00}"+":"+$"{item.MinuteAppointment:00}" +", nội dung yc "+item.Request+", ghi chú: "+item.Note;
                log.ReferId = item.Id;
                // The two inserts are separate writes. An exception here leaves the appointment
                // already stored without its log.
                _context.AppointmentLogs.InsertOne(log);

            }
            catch (Exception ex)
            {
                // Errors are rethrown, so true is returned only after both writes finish.
                throw ex;
            }
            return true;

        }

        public bool UpdateAppointment(MedicalAppointment item)
        {

            try
            {
                var filter = Builders<MedicalAppointment>.Filter.Eq(s => s.Id, item.Id);

                // The stored copy is read before the update so the comparisons below still see the
                // previous values.
                var oldValue = _context.MedicalAppointments.AsQueryable().Where(t => t.Id == item.Id).FirstOrDefault();

                // The user named by LastModified supplies the staff username in the log's author
                // prefix.
                var cskhUser = _context.Users.AsQueryable().Where(t => t.Id == item.LastModified).FirstOrDefault();


                var log = new AppointmentLog();
                log.Id = ObjectId.GenerateNewId();
                log.ModifiedBy = "CSKH: " + cskhUser.Username;
                // The content starts empty and gains one line per detected change, each ending in
                // an HTML line break. The log is inserted even when nothing changed, with empty
                // content.
                log.Content = "";
                log.ReferId = item.Id;
                // Every listed field is overwritten with the incoming value, nulls included, and
                // ModifiedDate gets local server time. Unlisted fields such as VisitId, GroupId,
                // UserId and CreatedDate keep their stored values.
                var update = Builders<MedicalAppointment>.Update
                                                     .Set(s => s.FullName, item.FullName)
                                                     .Set(s => s.FullNameTV, item.FullNameTV)
                                                     .Set(s => s.Gender, item.Gender)
                                                     .Set(s => s.Address, item.Address)
                                                     .Set(s => s.PhoneNo, item.PhoneNo)
                                                     .Set(s => s.SoBHYT, item.SoBHYT)
                                                     .Set(s => s.PatientCode, item.PatientCode)
                                                     .Set(s => s.PatientId, item.PatientId)
                                                     .Set(s => s.DOB, item.DOB)
                                                     .Set(s => s.DOBString, item.DOBString)
                                                     .Set(s => s.DateAppointment, item.DateAppointment)
                                                     .Set(s => s.HourAppointment, item.HourAppointment)
                                                     .Set(s => s.MinuteAppointment, item.MinuteAppointment)
                                                     .Set(s => s.Request, item.Request)
                                                     .Set(s => s.Note, item.Note)
                                                     .Set(s => s.SubStatus, item.SubStatus)
                                                     .Set(s => s.Status, item.Status)
                                                     .Set(s => s.Priority, item.Priority)
                                                     .Set(s => s.LastModified, item.LastModified)
                                                     .Set(s => s.ProcessingUser, item.ProcessingUser)
                                                     .Set(s => s.ListSubClinicalOrderIds, item.ListSubClinicalOrderIds)
                                                     .Set(s =>s.ModifiedDate , DateTime.Now);
                _context.MedicalAppointments.UpdateOne(filter, update); 


                // Text fields are logged only when the new value is non-null and differs. A field
                // cleared to null is still written to the database but not logged.
                if (oldValue.FullName != item.FullName && item.FullName != null)
                {
                    log.Content += "Chỉnh sửa Họ tên từ "+oldValue.FullName + " sang "+ item.FullName + "<br />";
                }

                if (oldValue.Gender != item.Gender && item.Gender != null)
                {
                    log.Content += "Chỉnh sửa Giới tính từ " + oldValue.Gender + " sang " + item.Gender + "<br />";
                }

                if (oldValue.PhoneNo != item.PhoneNo && item.PhoneNo != null)
                {
                    log.Content += "Chỉnh sửa SĐT từ " + oldValue.PhoneNo + " sang " + item.PhoneNo + "<br />";
                }

                // Address also skips empty or whitespace-only new values.
                if (oldValue.Address != item.Address && item.Address != null && !string.IsNullOrWhiteSpace(item.Address))
                {
                    log.Content += "Chỉnh sửa Địa chỉ từ " + oldValue.Address + " sang " + item.Address + "<br />";
                }

                if (oldValue.SoBHYT != item.SoBHYT && item.SoBHYT != null)
                {
                    log.Content += "Chỉnh sửa Số thẻ BHYT từ " + oldValue.SoBHYT + " sang " + item.SoBHYT + "<br />";
                }

                if (oldValue.PatientCode != item.PatientCode && item.PatientCode != null)
                {
                    log.Content += "Chỉnh sửa Mã người bệnh từ " + oldValue.PatientCode + " sang " + item.PatientCode + "<br />";
                }

                if(oldValue.DateAppointment != item.DateAppointment)
                {
                    if(item.DateAppointment != null)
                    {
                        // Only year, month and day are compared, so moving an appointment from
                        // 08:00 to 14:00 on the same date adds no date entry. A change to a null
                        // date is not logged either.
                        if(oldValue.DateAppointment.Value.Year != item.DateAppointment.Value.Year
                            || oldValue.DateAppointment.Value.Month != item.DateAppointment.Value.Month
                            || oldValue.DateAppointment.Value.Day != item.DateAppointment.Value.Day
                            )
                        {
                            log.Content += "Chỉnh sửa ngày đk khám từ " + oldValue.DateAppointment.Value.ToString("dd/MM/yyyy") + " sang " + item.DateAppointment.Value.ToString("dd/MM/yyyy") + "<br />";
                        }
                        
                    }
                }

                if (oldValue.HourAppointment != item.HourAppointment)
                {
                    if (item.HourAppointment != null)
                    {
                        // An hour change logs both hour and minute, so 8:30 to 9:15 shows as 08:30
                        // to 09:15. A change to the minute alone adds no entry.
                        log.Content += "Chỉnh sửa giờ khám từ " + $"{oldValue.HourAppointment:00}" + ":" + $"{oldValue.MinuteAppointment:00}" + " sang " + $"{item.HourAppointment:00}" + ":" + $"{item.MinuteAppointment:00}" + "<br />";
                    }
                }

                if (oldValue.Request != item.Request && item.Request != null)
                {
                    log.Content += "Chỉnh sửa nội dung yc " + oldValue.Request + " sang " + item.Request + "<br />";
                }

                if (oldValue.Note != item.Note && item.Note != null)
                {
                    log.Content += "Chỉnh sửa ghi chú từ " + oldValue.Note + " sang " +item.Note + "<br />";
                }

                // Status, Priority and SubStatus are always compared, and the label helpers turn
                // both values into display text.
                if (oldValue.Status != item.Status)
                {
                    log.Content += "Chỉnh sửa trạng thái từ " + AppointmentStatusExtensions.ToString(oldValue.Status) + " sang "+AppointmentStatusExtensions.ToString(item.Status) + "<br />";
                }

                if(oldValue.Priority != item.Priority)
                {
                    log.Content += "Chỉnh sửa Độ ưu tiên từ " + oldValue.Priority.ToLabelStringPriority() + " sang " + item.Priority.ToLabelStringPriority() +"<br />";
                }

                if(oldValue.SubStatus != item.SubStatus)
                {
                    log.Content += "Chỉnh sửa Trạng thái phụ từ " + oldValue.SubStatus.SubToString() + " sang " + item.SubStatus.SubToString() +"<br />";
                }

                // The log is written after the update has been applied, and the method then
                // returns true.
                _context.AppointmentLogs.InsertOne(log);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }
    }
}
