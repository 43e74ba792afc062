/*
 * Writes audit records of group, patient and visit activity to a MongoDB collection and reads them
 * back. InsertMedicalLog first asks GetDisplayLog for a readable sentence, which loads the group,
 * visit, patient, acting user and, for two actions, a target user, then fills a per-action
 * template; the record stores that text beside the raw old and new values. CountListLog and
 * GetListLog build the same optional filter, so a count and a list for the same arguments cover
 * the same documents. GetMedicalLogByUser pages one actor's records, newest first.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DynamicExpresso;
using MongoDB.Bson;
using MongoDB.Driver;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

using System.Linq;

namespace DoctorServer.Controllers.Repository
{
    public class LogRepository : ILogRepository
    {
        /// <summary>
        /// Built in the constructor from the settings rather than injected, so each repository
        /// instance holds its own context.
        /// </summary>
        private readonly DatabaseContext _context;
        private readonly INotificationRepository _notificationRepository;
        /// <summary>
        /// Used only to find the actor's alias inside the group, which takes the place of the group
        /// name in the display text.
        /// </summary>
        private readonly IGroupMemberRepository _groupMemberRepository;
        public LogRepository(Microsoft.Extensions.Options.IOptions<AppSettings> settings, INotificationRepository notificationRepository, IGroupMemberRepository groupMemberRepository)
        {
            _context = new DatabaseContext(settings);
            _notificationRepository = notificationRepository;
            _groupMemberRepository = groupMemberRepository;
        }
        /// <summary>
        /// The display text is built before the insert, so it captures names as they are at logging
        /// time and does not follow later renames. An exception while building it is thrown before
        /// InsertOne, so nothing is written in that case. ObjectIds gets a one-element list holding
        /// the same ObjectId. Module defaults to Patient when the caller omits it.
        /// </summary>
        public void InsertMedicalLog(ObjectId GroupId, ObjectId VisitId, ObjectId PatientId, ObjectId ActorId, object OldValue, object NewValue, ObjectId ObjectId, object ObjectName, LogAction Action, LogModule Module = LogModule.Patient)
        {
            string disPlay = GetDisplayLog(GroupId, VisitId, PatientId, ActorId, OldValue, NewValue, ObjectId, ObjectName, Action);
            MedicalLog medicalLog = new MedicalLog
            {
                Action = Action,
                ActorId = ActorId,
                DateCreated = DateTime.Now,
                DisplayLog = disPlay,
                GroupId = GroupId,
                Module = Module,
                NewValue = NewValue,
                ObjectId = ObjectId,
                ObjectIds = new List<ObjectId> { ObjectId },
                ObjectName = ObjectName,
                OldValue = OldValue,
                PatientId = PatientId,
                VisitId = VisitId,
            };
            _context.MedicalLogs.InsertOne(medicalLog);

          
        }
        /// <summary>
        /// Gathers every related entity up front, whatever the action, then a switch picks which of
        /// them fill the template for Action. ObjectName, OldValue and NewValue are objects, so
        /// String.Format writes them with their own ToString, and a null one becomes an empty
        /// string.
        /// </summary>
        private string GetDisplayLog(ObjectId GroupId, ObjectId VisitId, ObjectId PatientId, ObjectId ActorId, object OldValue, object NewValue, ObjectId ObjectId, object ObjectName, LogAction Action)
        {
            var group = _context.GetObjectById<Group>(GroupId, "Group");
            // Starts as a default Visit, so when VisitId is Empty no lookup runs and the switch
            // reads fields of this blank object. If a lookup does run and returns null, the
            // switch's null checks print an empty string instead.
            var visit = new Visit();
            if(VisitId != ObjectId.Empty)
            {
                 visit = _context.GetObjectById<Visit>(VisitId, "Visit");
            }
            // Same pattern as visit: an Empty PatientId leaves a blank Patient whose Code is read,
            // while a null lookup result prints an empty string.
            var patient = new Patient();
            if(PatientId != ObjectId.Empty)
            {
                 patient = _context.GetObjectById<Patient>(PatientId, "Patient");

            }
            var user = _context.GetObjectById<User>(ActorId, "User");
            // Membership is looked up only when the group was found, so member is null for an
            // unknown group.
            var member = group == null ? null : _groupMemberRepository.GetMemberGroup(group.Id, ActorId);
            var groupName = string.Empty;
            // Picks the group label: the member's non-empty alias first, otherwise the group's
            // Name, otherwise an empty string. An AliasName that is null or an empty string falls
            // through to group.Name; a null group gives an empty string.
            if (member == null || string.IsNullOrEmpty(member.AliasName))
            {
                groupName = group == null ? string.Empty : group.Name;
            }
            else
            {
                groupName = member.AliasName;
            }
            // Only RemoveMember and RmAdmin treat ObjectId as a user id and load that user; every
            // other action keeps this blank User.
            var targetUser = new User();
            if(Action == LogAction.RemoveMember || Action == LogAction.RmAdmin)
            {
                targetUser = _context.GetObjectById<User>(ObjectId, "User");
            }
            string displayLog = "";
            // Each case passes its arguments in the order its template's placeholders expect, so
            // reordering them shifts text into the wrong slots. For example, RemoveMember passes
            // the target user before the group label, while RmAdmin passes the group label before
            // the target user.
            switch (Action)
            {

                case LogAction.CreateGroup:
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), ObjectName);
                    
                    break;
                case LogAction.EditGroup:
                   
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), OldValue, NewValue);
                    break;
                case LogAction.AddMember:
                    
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), ObjectName, group == null ? "" : groupName);
                    break;
                case LogAction.InviteByEmail:
                    
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), ObjectName, group == null ? "" : groupName);
                    break;
                case LogAction.ChangeDisplayName:
                    
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), ObjectName, NewValue);
                    break;
                case LogAction.RemoveMember:
                    
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), targetUser.GetFullName(), group == null ? "" : groupName);
                    break;
                case LogAction.RmAdmin:
                    
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), group == null ? "" : groupName, targetUser.GetFullName());
                    break;
                case LogAction.AssignGroupAdmin:
                    
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), ObjectName, group == null ? "" : groupName);
                    break;
                case LogAction.AcceptToJoin:
                    
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), ObjectName, group == null ? "" : groupName);
                    break;
                case LogAction.Leave:
                   
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), ObjectName, group == null ? "" : groupName);
                    break;
                case LogAction.AddPatient2Group:
                   
                    // Patients are shown by Code, not by name.
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), patient == null ? "" : patient.Code, group == null ? "" : groupName);
                    break;
                case LogAction.UpdatePatient:
                   
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), ObjectName, group == null ? "" : groupName);
                    break;
                case LogAction.EditPatient:
                    
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action),user == null ? "" : user.GetFullName(), ObjectName, patient == null ? "" : patient.Code, OldValue, NewValue);
                    break;
                case LogAction.AddVisit:
                   
                    // AddVisit shows the visit type's label; the other visit actions below show
                    // the visit date instead.
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(),patient == null ? "" : patient.Code , visit == null ? "" : visit.VisitType.ToLabelString());
                    break;
                case LogAction.DiagnosisAuto:
                    
                    // The "dd/MM" format gives a two-digit day and month separated by a slash,
                    // with no year.
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), ObjectName, patient == null ? "" : patient.Code, visit == null ? "" : visit.VisitDate.ToString("dd/MM"));
                    break;
                case LogAction.DiagnosisManual:
                    
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), ObjectName, patient == null ? "" : patient.Code, visit == null ? "" : visit.VisitDate.ToString("dd/MM"));
                    break;
                case LogAction.SelectResultFromIndications:
                   
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), patient == null ? "" : patient.Code, visit == null ? "" : visit.VisitDate.ToString("dd/MM"));
                    break;
                case LogAction.DeselectResultFromIndications:

                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), patient == null ? "" : patient.Code, visit == null ? "" : visit.VisitDate.ToString("dd/MM"));
                    break;
                case LogAction.SelectResultFromSymptom:
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), patient == null ? "" : patient.Code, visit == null ? "" : visit.VisitDate.ToString("dd/MM"));
                    break;

                case LogAction.DeselectResultFromSymptom:
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), patient == null ? "" : patient.Code, visit == null ? "" : visit.VisitDate.ToString("dd/MM"));
                    break;
                case LogAction.ChangeConfidenceIndex:
                    // The longest argument list: actor, ObjectName, old value, new value, patient
                    // code, visit date, in that order.
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action),user == null ? "" : user.GetFullName(),ObjectName,OldValue, NewValue, patient == null ? "" : patient.Code, visit == null ? "" : visit.VisitDate.ToString("dd/MM"));
                    break;
                case LogAction.ConsultationTreatment:
                   
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), patient == null ? "" : patient.Code, ObjectName, visit == null ? "" : visit.VisitDate.ToString("dd/MM"));
                    break;
                case LogAction.WriteImageResult:
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), ObjectName, patient == null ? "" : patient.Code, visit == null ? "" : visit.VisitDate.ToString("dd/MM"));
                    break;
                case LogAction.AddTestResult:
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), patient == null ? "" : patient.Code, visit == null ? "" : visit.VisitDate.ToString("dd/MM"));
                    break;
                case LogAction.CreateTreatmentIndicationForTest:
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action), user == null ? "" : user.GetFullName(), patient == null ? "" : patient.Code, visit == null ? "" : visit.VisitDate.ToString("dd/MM"));
                    break;
                // The template is formatted with no arguments, so any placeholder in it makes
                // String.Format throw a FormatException, and doubled braces come out as single
                // ones.
                default:
                    displayLog = String.Format(LogsExtension.GetTemplateLog(Action));
                    break;
            }
            return displayLog;
        }
        /// <summary>
        /// Each id that equals ObjectId.Empty adds no condition, so the query narrows only by the
        /// ids supplied. For example, a GroupId and a VisitId with an Empty PatientId match records
        /// of that group and that visit within the date range.
        /// </summary>
        public long CountListLog(ObjectId GroupId, ObjectId VisitId, ObjectId PatientId, DateTime from, DateTime to)
        {
            FilterDefinition<MedicalLog> filter = Builders<MedicalLog>.Filter.Empty;
            if (GroupId != ObjectId.Empty)
            {
                var filterId = Builders<MedicalLog>.Filter.Eq(en => en.GroupId, GroupId);
                filter = Builders<MedicalLog>.Filter.And(filter, filterId);
            }
            if (PatientId != ObjectId.Empty)
            {
                var filterId = Builders<MedicalLog>.Filter.Eq(en => en.PatientId, PatientId);
                filter = Builders<MedicalLog>.Filter.And(filter, filterId);
            }
            if (VisitId != ObjectId.Empty)
            {
                var filterId = Builders<MedicalLog>.Filter.Eq(en => en.VisitId, VisitId);
                filter = Builders<MedicalLog>.Filter.And(filter, filterId);
            }
            // Both bounds are inclusive. A from later than to matches nothing, and the result is
            // zero.
            filter = Builders<MedicalLog>.Filter.And(filter, Builders<MedicalLog>.Filter.Gte(en => en.DateCreated, from), Builders<MedicalLog>.Filter.Lte(en => en.DateCreated, to));
            return _context.CountObjectsByQuery(filter, "MedicalLog");
        }
        /// <summary>
        /// Must build the same filter as CountListLog so the count shown with a list agrees with
        /// it; any change to one belongs in both. No ordering or paging is applied here, so every
        /// matching record is returned.
        /// </summary>
        public List<MedicalLog> GetListLog(ObjectId GroupId, ObjectId VisitId, ObjectId PatientId, DateTime from, DateTime to)
        {
            FilterDefinition<MedicalLog> filter = Builders<MedicalLog>.Filter.Empty;
            if (GroupId != ObjectId.Empty)
            {
                var filterId = Builders<MedicalLog>.Filter.Eq(en => en.GroupId, GroupId);
                filter = Builders<MedicalLog>.Filter.And(filter, filterId);
            }
            if (PatientId != ObjectId.Empty)
            {
                var filterId = Builders<MedicalLog>.Filter.Eq(en => en.PatientId, PatientId);
                filter = Builders<MedicalLog>.Filter.And(filter, filterId);
            }
            if (VisitId != ObjectId.Empty)
            {
                var filterId = Builders<MedicalLog>.Filter.Eq(en => en.VisitId, VisitId);
                filter = Builders<MedicalLog>.Filter.And(filter, filterId);
            }
            filter = Builders<MedicalLog>.Filter.And(filter, Builders<MedicalLog>.Filter.Gte(en => en.DateCreated, from), Builders<MedicalLog>.Filter.Lte(en =>en.DateCreated, to));
            return _context.GetListObjectByQuery(filter, "MedicalLog");
        }
        public List<MedicalLog> GetMedicalLogByUser(ObjectId userId, int skip, int take, out long total)
        {
            // Filters on the actor only, with no group, patient or date condition, sorted newest
            // first.
            var query = (from c in _context.MedicalLogs.AsQueryable()
                         where c.ActorId.Equals(userId)
                         orderby c.DateCreated descending
                         select c);
            // The count runs before paging and covers all of the actor's records. It is a separate
            // query from the page, so a record inserted between the two calls can leave total and
            // the page out of step.
            total = query.Count();
            // For example, skip 20 and take 10 return the 21st to 30th newest records; a skip past
            // the end returns an empty list.
            return query.Skip(skip).Take(take).ToList();
        }
    }
}
