/*
 * Stores visits in a MongoDB collection and answers group-scoped queries over them, always leaving
 * out visits whose IsDeleted flag is set. Creating a visit inserts it first. Then, when the
 * visit's group has auto-add turned on, it builds a treatment-patient-group record from patient
 * details and visit details, updating the existing record or adding a new one. Finally it writes
 * an add-visit log entry. The name searches match either the signed PatientName or the unsigned
 * PatientUnsignedName, case-insensitively.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text.RegularExpressions;
using Group = DoctorServer.Models.Group;
using DoctorServer.Utilities;
using Microsoft.Extensions.Options;

namespace DoctorServer.Controllers.Repository
{
    public partial class VisitRepository : IVisitRepository
    {
        /// <summary>
        /// Built by each constructor; the parameterless one leaves it null unless both config keys
        /// are present.
        /// </summary>
        private readonly DatabaseContext _context;

        private readonly IGroupMemberRepository _groupMemberRepository;

        private readonly IDoctorRepository _doctorRepository;

        private readonly IDiseaseRepository _diseaseRepository;
        private readonly ITreatmentPatientGroupRepository _treatmentPatientGroupRepository;

        private readonly IGroupRepository _groupRepository;

        private readonly IPatientRepository _patientRepository;

        private readonly IUsersRepository _usersRepository;

        public VisitRepository(IOptions<AppSettings> settings, IGroupMemberRepository groupMemberRepository, IDoctorRepository doctorRepository, IDiseaseRepository diseaseRepository ,IGroupRepository groupRepository, ITreatmentPatientGroupRepository treatmentPatientGroupRepository, IPatientRepository patientRepository, IUsersRepository usersRepository)
        {
            _context = new DatabaseContext(settings);
            _groupMemberRepository = groupMemberRepository;
            _doctorRepository = doctorRepository;
            _diseaseRepository = diseaseRepository;
            _groupRepository = groupRepository;
            _treatmentPatientGroupRepository = treatmentPatientGroupRepository;
            _patientRepository = patientRepository;
            _usersRepository = usersRepository;
        }

        /// <summary>
        /// Sets only _context, and only when both app settings exist; every repository field stays
        /// null on an instance built this way.
        /// </summary>
        public VisitRepository()
        {
            if (ConfigurationManager.AppSettings["MongoConnectionString"] != null
                && ConfigurationManager.AppSettings["MongoDatabase"] != null)
            {
                _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(),
                    ConfigurationManager.AppSettings["MongoDatabase"].ToString());
            }
        }

        public bool CreateVisit(Visit visit, string modifyBy)
        {
            // Stored in upper case; both name searches below compare case-insensitively, so this
            // case does not change what they match.
            visit.PatientUnsignedName = visit.PatientUnsignedName?.ToUpper();

            // Only the year is kept as text, e.g. a DOB of 1985-03-02 gives "1985"; a visit
            // without DOB gets an empty string.
            visit.YOBSearch = visit.DOB.HasValue ? visit.DOB.Value.Year.ToString() : string.Empty;

            // The visit is inserted before any other step, so it stays saved even if a later step
            // throws, and visit.Id is read afterwards for VisitId and the log.
            _context.Visits.InsertOne(visit);

            Group group = _groupRepository.GetById(visit.GroupId);

            // A missing group or a cleared auto-add flag skips straight to the log entry.
            if (group != null && group.isAutoAddTreatmentPatient)
            {

                Patient currentPatient = _patientRepository.GetPatientById(visit.PatientId);

                var treatmentPatientGroup = new TreatmentPatientGroup();

                // The record is looked up by PatientId, so each patient has one record, and each
                // new visit overwrites its visit fields.
                var patientExist = _treatmentPatientGroupRepository.CheckPatientExist(visit.PatientId);
                if (patientExist)
                {
                     treatmentPatientGroup = _treatmentPatientGroupRepository.GetById(visit.PatientId);
                }

                treatmentPatientGroup.PatientId = visit.PatientId;
                treatmentPatientGroup.PatientCode = visit.PatientCode;
                treatmentPatientGroup.FullName = visit.PatientName;
                // visit.PatientName must be non-null here because it is trimmed before conversion.
                treatmentPatientGroup.FullNameUnsign = Utilities.Utilities.ConvertStringTextToUnsign(visit.PatientName.Trim()).ToUpper();
                // currentPatient must be found, since its fields are read directly; DOBString, by
                // contrast, comes from visit.DOB.
                treatmentPatientGroup.Sex = currentPatient.Sex;
                treatmentPatientGroup.DOB = currentPatient.DOB;
                treatmentPatientGroup.DOBString = Utilities.Utilities.UpdateDOBToDOBString(visit.DOB);
                treatmentPatientGroup.PhoneNo = currentPatient.PhoneNo;
                treatmentPatientGroup.Email = currentPatient.Email;
                treatmentPatientGroup.IdNumber = currentPatient.IdNumber;
                treatmentPatientGroup.Address = currentPatient.Address;
                treatmentPatientGroup.Avatar = currentPatient.Avatar;
                treatmentPatientGroup.BHYTCode = currentPatient.BHYTCode;
                treatmentPatientGroup.Addition_Images = currentPatient.Addition_Images;
                treatmentPatientGroup.ValidDate = currentPatient.ValidDate;
                treatmentPatientGroup.ExpireDate = currentPatient.ExpireDate;
                treatmentPatientGroup.PatientType = currentPatient.PatientType;
                treatmentPatientGroup.Color = currentPatient.Color;
                treatmentPatientGroup.ShortName = currentPatient.ShortName;

                treatmentPatientGroup.VisitId = visit.Id;
                treatmentPatientGroup.DoctorId = visit.DoctorId;
                treatmentPatientGroup.CreatorId = visit.CreatorId;
                treatmentPatientGroup.VisitType = visit.VisitType;
                treatmentPatientGroup.VisitReason = visit.VisitReason;
                treatmentPatientGroup.VisitDate = visit.VisitDate;
                treatmentPatientGroup.DoctorInCareDoct = visit.DoctorInCareDoct;
                treatmentPatientGroup.NursingInCare = visit.NursingInCare;
                treatmentPatientGroup.Volunteer = visit.Volunteer;
                treatmentPatientGroup.Coordinator = visit.Coordinator;
                treatmentPatientGroup.Psychiatrist = visit.Psychiatrist;
                treatmentPatientGroup.Pharmacist = visit.Pharmacist;
                treatmentPatientGroup.GroupId = visit.GroupId;
                treatmentPatientGroup.GroupName = group.Name;
                // Reset to false on every new visit, including when an existing record is being
                // updated.
                treatmentPatientGroup.ExaminedStatus = false;


                if (patientExist)
                {
                    _treatmentPatientGroupRepository.Update(treatmentPatientGroup);
                }
                else
                {
                    // Diagnosis and symptom dates are copied only into a new record, so an
                    // existing record keeps its earlier values.
                    treatmentPatientGroup.DateOfDiagnosis = visit.DateOfDiagnosis;
                    treatmentPatientGroup.DateOfSymptom = visit.DateOfSymptom;
                    _treatmentPatientGroupRepository.Add(treatmentPatientGroup);
                }

                

            }
            // Logged whether or not the group auto-adds patients.
            SaveLogVisit(visit.Id, modifyBy, LogEnum.ADD_VISIT.getDescription());

            // Always true; failures surface only as exceptions.
            return true;
        }

        public List<Visit> GetListVisitByGroup(ObjectId groupId)
        {
            return _context.Visits.AsQueryable().Where(en=>en.GroupId == groupId && en.IsDeleted == false).ToList();
        }
        public List<Visit> FilterVisitByGroup(ObjectId groupId , ObjectId doctorId, DateTime from , DateTime to)
        {
            // ObjectId.Empty means any doctor; both date bounds are inclusive.
            if(doctorId == ObjectId.Empty)
            return _context.Visits.AsQueryable().Where(en => en.GroupId == groupId &&  en.IsDeleted == false && en.VisitDate >= from && en.VisitDate <= to).ToList();

            return _context.Visits.AsQueryable().Where(en => en.GroupId == groupId &&en.DoctorId == doctorId && en.IsDeleted == false && en.VisitDate >= from && en.VisitDate <= to).ToList();
        }

        public List<Visit> SearchPatientByGroup(string textSearch, ObjectId groupId,int skip , int take , out long total)
        {
            // textSearch must be non-null; both search terms are lowercased to match the
            // lowercased fields.
            textSearch = textSearch.ToLower();

            var keywordUnsign = Utilities.Utilities.ConvertStringTextToUnsign(textSearch).ToLower();

            // Every matching visit is loaded into memory before de-duplication and paging.
            List<Visit> result = _context.Visits.AsQueryable()
                .Where(p=> p.GroupId == groupId && (p.PatientName.ToLower().Contains(textSearch) || p.PatientUnsignedName.ToLower().Contains(keywordUnsign)) && p.IsDeleted == false).ToList();

            // Keeps one visit per PatientCode, the first in returned order; e.g. three visits for
            // P01 and two for P02 give two entries.
            var listResults = result
                   .GroupBy(p => p.PatientCode)
                   .Select(g => g.First()).ToList();

            // total counts distinct patients before paging, so with skip 10 and take 10 the caller
            // gets entries 11 to 20 out of that total.
            total = listResults.Count();

            return listResults
                              .Skip(skip)
                              .Take(take)
                              .ToList();
        }

        public List<Visit> SearchPatientNameByGroup(string textSearch, ObjectId groupId)
        {
            // Trimming makes a whitespace-only search empty, which the check below turns into a
            // null result.
            textSearch = textSearch.Trim().ToLower();

            var keywordUnsign = Utilities.Utilities.ConvertStringTextToUnsign(textSearch);
        
        
            // Returns null, not an empty list, for empty input.
            if (!string.IsNullOrEmpty(textSearch))
            {
                var filterBuilder = Builders<BsonDocument>.Filter;

                IList<FilterDefinition<BsonDocument>> listFilter = new List<FilterDefinition<BsonDocument>>();
               
                // Regex.Escape makes characters such as '.' or '(' match literally, and IgnoreCase
                // lets the lowercased unsigned term match the upper-case stored field.
                var filterName = Builders<BsonDocument>.Filter.Or(
                    Builders<BsonDocument>.Filter.Regex("PatientName",
                        BsonRegularExpression.Create(new Regex(Regex.Escape(textSearch), RegexOptions.IgnoreCase))),
                    Builders<BsonDocument>.Filter.Regex("PatientUnsignedName",
                        BsonRegularExpression.Create(new Regex(Regex.Escape(keywordUnsign ?? string.Empty), RegexOptions.IgnoreCase))));

                listFilter.Add(filterName);
                listFilter.Add(Builders<BsonDocument>.Filter.Eq("IsDeleted", false));
                listFilter.Add(Builders<BsonDocument>.Filter.Eq("GroupId", groupId));
                
                var filter = filterBuilder.And(listFilter);

                // Reads raw documents from the "Visit" collection, newest VisitDate first; unlike
                // SearchPatientByGroup there is no de-duplication, so a patient appears once per
                // visit.
                var listBsonDocument = _context.GetCollection("Visit").Find(filter)
                    .Sort(new BsonDocument { { "VisitDate", -1 } }).ToList();

                List<Visit> result = new List<Visit>();

                foreach (var value in listBsonDocument)
                {
                    // Each raw document is mapped back to a Visit, keeping the sort order.
                    Visit resultAddNew = BsonSerializer.Deserialize<Visit>(value);

                    result.Add(resultAddNew);

                }
                return result;
            }

            return null;
        }

      
    }
}
