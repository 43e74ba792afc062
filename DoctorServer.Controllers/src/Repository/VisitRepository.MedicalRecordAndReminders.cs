/*
 * Maintains visit documents in the MongoDB Visits collection and selects visits that are due for
 * reminders. The update methods each build a Builders<Visit>.Update and apply it with UpdateOne
 * keyed on the visit Id, then report true; any exception is rethrown to the caller. Changing the
 * initial diagnosis also refreshes the patient's treatment-group modified date and may write a
 * visit log entry. The two reminder queries work in whole local calendar days measured from
 * midnight today. A batch routine fills the accent-free uppercase patient name on stored visits,
 * page by page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using DoctorServer.Models;
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using MongoDB.Driver;
using System.Linq.Expressions;
using DoctorServer.Utilities;
using MongoDB.Driver.Linq;
using DoctorServer.Models.Request;
using StackExchange.Redis;
using DoctorServer.Controllers.Interface;
using Newtonsoft.Json;
using DoctorServer.Models.Response;
using System.Dynamic;
using DynamicExpresso;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using log4net;
using System.Reflection;
namespace DoctorServer.Controllers.Repository
{
    public partial class VisitRepository: IVisitRepository
    {
        public void MigratePatientUsginNameVisit()
        {
            // The total count is read once up front, so visits added during the run may be missed.
            var visitItems = _context.Visits.AsQueryable().Count();
            var pageIndex = 0;
            var rows = 200;
            // pageIndex is a record offset, not a page number. With 450 visits the offsets are 0,
            // 200 and 400, and the loop stops at 600.
            while(pageIndex <= visitItems)
            {
                var visits = _context.Visits.AsQueryable().Skip(pageIndex).Take(rows).ToList();
                foreach(var visit in visits)
                {
                    // Visits without a name are skipped, so their PatientUnsignedName stays as it
                    // was.
                    if(visit.PatientName != null)
                    {
                        // The uppercase unsigned form is stored in its own field, separate from
                        // the display name.
                        var PatientUnsignedName = visit.PatientName.ConvertStringTextToUnsign().ToUpper();
                        var update = Builders<Visit>.Update
                            .Set(t => t.PatientUnsignedName, PatientUnsignedName);
                        _ = _context.Visits.UpdateOne(t => t.Id == visit.Id, update);
                    }
                    
                }
                pageIndex += rows;
            }
        }
        public bool UpdateVisitDiagnoseInit(ObjectId visitId, string DiagnoseInit, ObjectId modifyBy)
        {
            try
            {
                // If the visit does not exist, nothing is written and the method still returns
                // true.
                var visit = GetVisit(visitId);
                if (visit != null)
                {
                    var update = Builders<Visit>.Update
                        .Set(t => t.DiagnoseInit, DiagnoseInit);
                    
                    _ = _context.Visits.UpdateOne(t => t.Id == visitId, update);
                    // Touches the treatment group of the visit's patient, so its modified date
                    // follows this edit.
                    _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visit.PatientId);

                    // Visits with no doctor assigned get the diagnosis update but no log entry.
                    if (visit.DoctorId != ObjectId.Empty)
                    {
                        var content = LogEnum.EDIT_DIAGNOSEINIT.getDescription();
                        var lastTime = DateTime.Now.AddMinutes(-Constants.LogExtenTime);
                        // Throttles logging. If the same user already logged this same action on
                        // this visit within the last Constants.LogExtenTime minutes, no new entry
                        // is added, so repeated saves collapse into one log line.
                        var isExist = _context.VisitLogs.AsQueryable().Where(t => t.ModifiedDate > lastTime 
                                            && t.UserId == modifyBy && t.Content.Equals(content) && t.ReferId == visitId).FirstOrDefault();
                        if (isExist == null)
                        {
                            SaveLogVisit(visit, modifyBy, LogEnum.EDIT_DIAGNOSEINIT.getDescription(), "", LogEnum.EDIT_DIAGNOSEINIT);
                        }
                    }
                   
                }
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        public bool UpdateMedicalReportInfo(ObjectId id, Visit request, string modifyBy)
        {
            try
            {
                var item = _context.Visits.AsQueryable().Where(t => t.Id.Equals(id) && t.IsDeleted == false).FirstOrDefault();
                // Overwrites all nine report fields from the request at once. A null in the
                // request clears the stored value.
                var update = Builders<Visit>.Update
                    .Set(t => t.VisitReason, request.VisitReason)
                    .Set(t => t.MedicalHistory, request.MedicalHistory)
                    .Set(t => t.MedicationsUsed, request.MedicationsUsed)
                    .Set(t => t.Examination, request.Examination)
                    .Set(t => t.Treatments, request.Treatments)
                    .Set(t => t.CurrentCondition, request.CurrentCondition)
                    .Set(t => t.NextTreatmentPlan, request.NextTreatmentPlan)
                    .Set(t => t.Advice, request.Advice)
                    .Set(t => t.NextAppointmentDate, request.NextAppointmentDate);
                _ = _context.Visits.UpdateOne(t => t.Id == id, update);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }
        public bool UpdateNextAppointmentDateFromPrescription(ObjectId id, DateTime? nextAppointmentDate, string advice, string modifyBy)
        {
            try
            {
                var item = _context.Visits.AsQueryable().Where(t => t.Id.Equals(id) && t.IsDeleted == false).FirstOrDefault();
                // Unlike the full report update, this path also stamps ModifiedDate with the local
                // server time.
                var update = Builders<Visit>.Update
                    .Set(t => t.ModifiedDate,System.DateTime.Now)
                    .Set(t => t.Advice, advice)
                    .Set(t => t.NextAppointmentDate, nextAppointmentDate);
                _ = _context.Visits.UpdateOne(t => t.Id == id, update);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }
        
        public List<Visit> GetListToRemindReVisit()
        {
            // Truncates to local midnight, so the windows below are whole calendar days regardless
            // of the time the job runs.
            var now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            // Matches finished, non-deleted visits whose next appointment falls tomorrow or five
            // days from now. For example, if today is day D, appointments in [D+1, D+2) or [D+5,
            // D+6) are returned, and appointments on day D+3 are not.
            var list = _context.Visits.AsQueryable().Where(en => en.IsDeleted != true
                                                                 && (int)en.Status == (int)VisitStatus.Finished
                                                                 && en.NextAppointmentDate.HasValue && ((en.NextAppointmentDate.Value >= now.AddDays(1) && en.NextAppointmentDate.Value < now.AddDays(2)) || (en.NextAppointmentDate.Value >= now.AddDays(5) && en.NextAppointmentDate.Value < now.AddDays(6)))).ToList();
            return list;
        }

        /// <summary>
        /// The static logger is named after the declaring type, found through reflection.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public List<Visit> GetListToRemindRating(int daysago)
        {
            // With daysago = 3, timeago is midnight three days ago, and the query keeps visits
            // that ended on that calendar day.
            var timeago = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).AddDays(-daysago);
            // The DateTime.MinValue check drops finished visits whose end date was never set.
            var list = _context.Visits.AsQueryable().Where(en => en.IsDeleted != true
                                                                 && (int)en.Status == (int)VisitStatus.Finished
                                                                 && en.VisitEndDate > DateTime.MinValue
                                                                 && en.VisitEndDate >= timeago && en.VisitEndDate < timeago.AddDays(1)).ToList();
            return list;
        }
        public bool UpdateMedicalHistory(ObjectId id, Visit request, string modifyBy)
        {
            try
            {
                var item = _context.Visits.AsQueryable().Where(t => t.Id.Equals(id) && t.IsDeleted == false).FirstOrDefault();
                // Only MedicalHistory is written; the other report fields on the visit keep their
                // values.
                var update = Builders<Visit>.Update
                    .Set(t => t.MedicalHistory, request.MedicalHistory);
                _ = _context.Visits.UpdateOne(t => t.Id == id, update);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }
    }
}
