/*
 * Stores and queries COVID-19 intake records in MongoDB, along with their first-record forms,
 * through a DatabaseContext built from the app settings. Add inserts an intake record and then
 * marks the linked family member with status 1. Update, SetPatient and UpdateVerifiedStatus
 * rewrite chosen fields of an existing record. GetByFilter and GetListRegisteredPatient build LINQ
 * queries, count them for a total, and then read one skip/take page. Two migration methods walk
 * whole collections to backfill fields: ReceivedDate from the treatment group collection, and
 * HasDiseases on treatment group records.
 */
using DoctorServer.Controllers.Interface;
using log4net;
using Microsoft.Extensions.Options;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DoctorServer.Controllers.Repository
{
    public class ReceivingPatientCovid19Repository : IReceivingPatientCovid19Repository
    {
        /// <summary>
        /// Each repository instance builds its own DatabaseContext from the injected settings
        /// instead of receiving one.
        /// </summary>
        private readonly DatabaseContext _context = null;
        /// <summary>
        /// Used by UpdateAllName to look up the volunteer's user record.
        /// </summary>
        private readonly IUsersRepository _usersRepository;
        /// <summary>
        /// Kept only to read GroupCovid19DefaultId in GetByFilter.
        /// </summary>
        private readonly IOptions<AppSettings> options;
        public ReceivingPatientCovid19Repository(IOptions<AppSettings> settings, IUsersRepository usersRepository)
        {
            _context = new DatabaseContext(settings);
            options = settings;
            _usersRepository = usersRepository;
        }
        public ReceivingPatientCovid19 Add(ReceivingPatientCovid19 receivingPatientCovid19)
        {
            // The insert runs before the family-member step, so the record stays stored even when
            // no linked member exists.
            _context.ReceivingPatientCovid19s.InsertOne(receivingPatientCovid19);

            // check patient in doctor function
            // nếu patient tồn tại trong hệ thống BS gia đình thì status của patient == 1
            var familyMemberId = receivingPatientCovid19.FamilyMemberId;
            // Both null and the empty ObjectId mean the intake is not tied to a family member, and
            // the member step is skipped.
            if (familyMemberId != null && familyMemberId != ObjectId.Empty) {
                // kiểm tra người dùng này có tồn tại trong hệ thống bác sĩ gia đình chăm sóc? Nếu có thì status = 1
                var PatientFamilyMember = _context.PatientFamilyMembers.AsQueryable().Where(t => t.Id == receivingPatientCovid19.FamilyMemberId).FirstOrDefault();
                if (PatientFamilyMember != null) {
                    // The whole member document is read, changed in memory and written back with
                    // ReplaceOne, so its other fields are rewritten with the values just read.
                    PatientFamilyMember.PatientStatus = 1;
                    _context.PatientFamilyMembers.ReplaceOne(t => t.Id == receivingPatientCovid19.FamilyMemberId, PatientFamilyMember);
                }
            }

            // Returns the same object that was passed in, not a reread of the stored document.
            return receivingPatientCovid19;
        }

        public FirstRecordCovid19 AddFirstRecordCovid19(FirstRecordCovid19 firstRecordCovid19)
        {
            _context.FirstRecordCovid19s.InsertOne(firstRecordCovid19);
            return firstRecordCovid19;
        }

        /// <summary>
        /// Finds intake records that match a person exactly on trimmed name, birth day, province,
        /// district, ward and phone. DOB must have a value, because DOB.Value throws
        /// InvalidOperationException when it is null. FullName must not be null for Trim.
        /// </summary>
        public List<ReceivingPatientCovid19> CheckExist(string FullName, DateTime? DOB, string ProvinceId, string DistrictId, string WardId, string Phone)
        {
            // The time of day is dropped so that a stored birth time on that calendar day still
            // matches. For a DOB at 14:30 on some day, the window runs from 00:00:00 to 23:59:59
            // of that day.
            DateTime DOBNoTimeBegin = new DateTime(DOB.Value.Year, DOB.Value.Month, DOB.Value.Day);
            DateTime DOBNoTimeEnd = new DateTime(DOB.Value.Year, DOB.Value.Month, DOB.Value.Day, 23, 59, 59);
            // Only the argument is trimmed. Stored names are compared as they are, so a stored
            // name with surrounding spaces will not match.
            FullName = FullName.Trim();

            var result = _context.ReceivingPatientCovid19s.AsQueryable().Where(t =>
                t.FullName == FullName &&
                t.DateOfBirth >= DOBNoTimeBegin && t.DateOfBirth < DOBNoTimeEnd &&
                t.ProvinceId == ProvinceId &&
                t.DistrictId == DistrictId &&
                t.WardId == WardId &&
                t.Phone == Phone
            ).ToList();

            return result;
        }

        public ReceivingPatientCovid19 GetByFamilyMemberId(ObjectId objectId)
        {
            var filter = _context.ReceivingPatientCovid19s.AsQueryable().Where(t => t.FamilyMemberId == objectId).FirstOrDefault();
            return filter;
        }

        /// <summary>
        /// Fills in VolunteerName from the user record of Volunteer when it is blank, then writes
        /// the record back. Returns null when no record has the given Id.
        /// </summary>
        public ReceivingPatientCovid19 UpdateAllName(ObjectId objectId)
        {
            var filter = _context.ReceivingPatientCovid19s.AsQueryable().Where(t => t.Id == objectId).FirstOrDefault();
            if (filter!=null)
            {
                if (string.IsNullOrWhiteSpace(filter.VolunteerName))
                {
                    var vo = _usersRepository.GetUserByUserId(filter.Volunteer);
                    if (vo!=null)
                    {
                        filter.VolunteerName = vo.GetFullName();
                    }
                }
                // The replace runs whenever the record exists, even if VolunteerName was already
                // set or no user was found; in that case the stored document is rewritten
                // unchanged.
                _context.ReceivingPatientCovid19s.ReplaceOne(t => t.Id == objectId, filter);
            }
            return filter;
        }

        /// <summary>
        /// Builds the query step by step, and each optional filter narrows it. total counts all
        /// matches before paging. Nothing is sent to the database until Count and ToList run.
        /// </summary>
        public List<ReceivingPatientCovid19> GetByFilter(ReceivingPatientCovid19Filter request, out long total)
        {

            // A condition that excludes only documents whose Id is the empty ObjectId gives a
            // queryable starting point for the later Where calls.
            var result = _context.ReceivingPatientCovid19s.AsQueryable().Where(t => t.Id != ObjectId.Empty);

            // filter theo tên
            if (!string.IsNullOrEmpty(request.FullName))
            {
                // Upper-casing writes back into the caller's request object. The match is a
                // case-insensitive substring test on either the name or its unsigned form: a
                // search for "ab" becomes "AB" and matches any stored name containing "ab" in any
                // case.
                request.FullName = request.FullName.ToUpper();
                result = result.Where(t => t.FullName.ToUpper().Contains(request.FullName) || t.FullNameUnsign.ToUpper().Contains(request.FullName));
            }

            // filter status
            if (request.Status >= 0)
            {
                // A negative Status means no status filter. Zero and above filter by exact match
                // on the Staus field.
                result = result.Where(t => t.Staus == request.Status );
            }

            // filter verified
            if (request.Verified == 1)
            {
                // Verified 1 selects records not verified, including those with no value; 2
                // selects verified ones; any other value leaves verification unfiltered.
                result = result.Where(t => t.Verified == null || t.Verified == false);
            }
            else if (request.Verified == 2)
            {
                result = result.Where(t => t.Verified == true);
            }

            // filter theo group, group default gồm cả bệnh nhân chưa có group
            if (request.GroupId != ObjectId.Empty)
            {
                var groupDefaultId = ObjectId.Empty;
                // If the setting is missing or not a valid ObjectId, TryParse leaves
                // groupDefaultId empty. The default-group branch is then never taken, and only
                // exact GroupId matches are returned.
                ObjectId.TryParse(options.Value.GroupCovid19DefaultId, out groupDefaultId);
                if (groupDefaultId != ObjectId.Empty && groupDefaultId == request.GroupId)
                {
                    // The default group also takes records with no group, stored either as null or
                    // as the empty ObjectId.
                    result = result.Where(t => t.GroupId == request.GroupId || t.GroupId == ObjectId.Empty || t.GroupId == null);
                }
                else
                {
                    result = result.Where(t => t.GroupId == request.GroupId);
                }
            }
            total = result.Count();

            // Newest records come first, with ties ordered by Staus ascending. Skip and Take
            // select the page: Skip 20 and Take 10 return matches 21 to 30.
            var patients = result.OrderByDescending(t => t.CreatedDate).ThenBy(t => t.Staus).Skip(request.Skip).Take(request.Take);
            return patients.ToList();
        }

        public ReceivingPatientCovid19 GetById(ObjectId objectId)
        {
            var filter = _context.ReceivingPatientCovid19s.AsQueryable().Where(t => t.Id == objectId).FirstOrDefault();
            return filter;
        }

        public FirstRecordCovid19 GetFirstRecordCovid19ById(ObjectId objectId)
        {
            var filter = _context.FirstRecordCovid19s.AsQueryable().Where(t => t.Id == objectId).FirstOrDefault();
            return filter;
        }

        /// <summary>
        /// Returns the first form linked to the intake record, or null when there is none. If
        /// several are linked, no ordering fixes which one comes first.
        /// </summary>
        public FirstRecordCovid19 GetFirstRecordCovid19ByReceivingPatientCovid19Id(ObjectId objectId)
        {
            var filter = _context.FirstRecordCovid19s.AsQueryable().Where(t => t.ReceivingPatientCovid19Id == objectId).FirstOrDefault();
            return filter;
        }

        /// <summary>
        /// Lists intake records created by the given user, newest first, with total counted over
        /// all of them before Skip and Take cut the page.
        /// </summary>
        public List<ReceivingPatientCovid19> GetListRegisteredPatient(ObjectId userId, int skip, int take, out long total) {
            var listRegisteredPatient = _context.ReceivingPatientCovid19s.AsQueryable().Where(t => t.UserId == userId).OrderByDescending(t=>t.CreatedDate);
            total = listRegisteredPatient.Count();
            return listRegisteredPatient.Skip(skip).Take(take).ToList();
        }

        /// <summary>
        /// Backfills ReceivedDate for records with Staus 1 from the matching treatment group entry,
        /// logs how many were updated, and always returns true.
        /// </summary>
        public bool MigrateReceivedPatient()
        {
            var allpatient = _context.ReceivingPatientCovid19s.AsQueryable().Where(t => t.Staus == 1);
            var countMigrate = 0;
            // The records are read into a list once; each one then costs a separate query and
            // possibly an update.
            var allreceivedpatient = allpatient.ToList();
            foreach (var item in allreceivedpatient)
            {
                // A treatment group entry matches when the full name is equal and either the email
                // or the phone number is equal.
                var patientgroup = _context.TreatmentPatientGroups.AsQueryable().Where(t => (t.FullName.Equals(item.FullName) &&
                (t.Email.Equals(item.Email)
                || t.PhoneNo.Equals(item.Phone)))).ToList();
                // Only a single, unambiguous match is used. With zero or several matches the
                // record is left untouched and not counted.
                if (patientgroup.Count == 1)
                {
                    item.ReceivedDate = patientgroup[0].CreatedDate;
                    var update = Builders<ReceivingPatientCovid19>.Update
                        .Set(t => t.ReceivedDate, item.ReceivedDate);
                    // Only ReceivedDate is set, so the record's other fields are not touched.
                    _context.ReceivingPatientCovid19s.UpdateOne(t => t.Id.Equals(item.Id), update);
                    countMigrate++;
                }
            }
            ILog logger = LogManager.GetLogger(typeof(ReceivingPatientCovid19Repository));
            logger.Info("MigrateReceivedPatient "+countMigrate);
            return true;
        }

        /// <summary>
        /// Sets only PatientId on the record with the same Id as the argument, and returns true
        /// whether or not any record matched.
        /// </summary>
        public bool SetPatient(ReceivingPatientCovid19 receivingPatientCovid19, ObjectId patientId)
        {
            var update = Builders<ReceivingPatientCovid19>.Update
                .Set(t => t.PatientId, patientId);
            _context.ReceivingPatientCovid19s.UpdateOne(t => t.Id.Equals(receivingPatientCovid19.Id), update);
            return true;
        }

        /// <summary>
        /// Overwrites the listed fields of the stored record with the argument's values, nulls
        /// included. Fields not listed, such as CreatedDate, UserId, PatientId and ProvinceId, keep
        /// their stored values.
        /// </summary>
        public ReceivingPatientCovid19 Update(ReceivingPatientCovid19 receivingPatientCovid19)
        {
            // This read only checks that the record exists; its contents are not used.
            var check = _context.ReceivingPatientCovid19s.AsQueryable().Where(t => t.Id.Equals(receivingPatientCovid19.Id)).FirstOrDefault();
            if (check != null)
            {
                var bld = Builders<ReceivingPatientCovid19>.Update
                    //thông tin bệnh nhân
                    .Set(t => t.FullName, receivingPatientCovid19.FullName)
                    .Set(t => t.Email, receivingPatientCovid19.Email)
                    .Set(t => t.FullNameUnsign, receivingPatientCovid19.FullNameUnsign)
                    .Set(t => t.DateOfBirth, receivingPatientCovid19.DateOfBirth)
                    .Set(t => t.Address, receivingPatientCovid19.Address)
                    .Set(t=>t.AddressType, receivingPatientCovid19.AddressType)
                    .Set(t=>t.WithWhom, receivingPatientCovid19.WithWhom)
                    .Set(t=>t.PrivateRoom, receivingPatientCovid19.PrivateRoom)
                    .Set(t=>t.Phone, receivingPatientCovid19.Phone)
                    .Set(t=>t.EmergencyPhone, receivingPatientCovid19.EmergencyPhone)
                    .Set(t=>t.HealthMeasuringDevice, receivingPatientCovid19.HealthMeasuringDevice)
                    .Set(t=>t.InternetType, receivingPatientCovid19.InternetType)
                    .Set(t => t.Allergic, receivingPatientCovid19.Allergic)
                    .Set(t => t.HaveAllergies, receivingPatientCovid19.HaveAllergies)

                //thông tin loại thiết bị bệnh nhân sử dụng
                .Set(t => t.DeviceType, receivingPatientCovid19.DeviceType)
                .Set(t => t.AppName, receivingPatientCovid19.AppName)

                //loại khách hàng
                .Set(t => t.IsNewCustommer, receivingPatientCovid19.IsNewCustommer)
                .Set(t => t.UtmSource, receivingPatientCovid19.UtmSource)


                    //thông tin khai báo y tế
                    //Tiền sử bệnh
                    .Set(t => t.MyDiseases, receivingPatientCovid19.MyDiseases)
                    .Set(t => t.HasDiseases, receivingPatientCovid19.HasDiseases)

                    .Set(t => t.LearnAboutCovid, receivingPatientCovid19.LearnAboutCovid)


                    //Tiền sử mắc bệnh COVID-19
                    .Set(t => t.DateOfDiagnosis, receivingPatientCovid19.DateOfDiagnosis)


                    //Xét nghiệm và tình trạng vaccine COVID-19
                    .Set(t => t.TestCovid, receivingPatientCovid19.TestCovid)
                    .Set(t => t.QuickTestCovid, receivingPatientCovid19.QuickTestCovid)
                    .Set(t => t.PCRTestCovid, receivingPatientCovid19.PCRTestCovid)
                    .Set(t => t.DateOfTestCovid, receivingPatientCovid19.DateOfTestCovid)
                    .Set(t => t.Vaccinated, receivingPatientCovid19.Vaccinated)
                    .Set(t => t.ListVaccinated, receivingPatientCovid19.ListVaccinated)


                //Gói dịch vụ
                .Set(t => t.SubPackage, receivingPatientCovid19.SubPackage)



                //Ngày bắt đầu bị bệnh
                .Set(t => t.DateOfDisease, receivingPatientCovid19.DateOfDisease)


                //ngày tiếp xúc với người F1
                .Set(t => t.DateOfContactF1, receivingPatientCovid19.DateOfContactF1)

                //thông tin của yêu cầu
                .Set(t => t.RequestDesc, receivingPatientCovid19.RequestDesc)
                .Set(t => t.ModifiedBy, receivingPatientCovid19.ModifiedBy)
                .Set(t => t.ModifiedByUserName, receivingPatientCovid19.ModifiedByUserName)

                //thông tin trả về của đội điều trị bệnh nhân
                .Set(t => t.Prescription, receivingPatientCovid19.Prescription)

                .Set(t => t.DoctorInCareDoct, receivingPatientCovid19.DoctorInCareDoct)
                .Set(t => t.NursingInCare, receivingPatientCovid19.NursingInCare)
                .Set(t => t.Volunteer, receivingPatientCovid19.Volunteer)
                .Set(t => t.VolunteerName, receivingPatientCovid19.VolunteerName)

                //Đội chăm sóc bệnh nhân
                .Set(t => t.PharmacistInCare, receivingPatientCovid19.PharmacistInCare)
                .Set(t => t.PsychologistInCare, receivingPatientCovid19.PsychologistInCare)
                    .Set(t => t.CoordinatorInCare, receivingPatientCovid19.CoordinatorInCare)


                //Thông tin bệnh nhân
                .Set(t => t.IsF1, receivingPatientCovid19.IsF1)
                .Set(t => t.Sex, receivingPatientCovid19.Sex)

                //Thông tin nhóm
                .Set(t => t.GroupId, receivingPatientCovid19.GroupId)

                //Thông tin trả về
                .Set(t => t.DateMeetF1, receivingPatientCovid19.DateMeetF1)
                .Set(t => t.ReasonDenied, receivingPatientCovid19.ReasonDenied)
                .Set(t => t.ReceivedDate, receivingPatientCovid19.ReceivedDate)
                .Set(t => t.DeniedDate, receivingPatientCovid19.DeniedDate)
                .Set(t => t.Staus, receivingPatientCovid19.Staus)

                //Thông tin bệnh nhân cho bác sĩ
                .Set(t => t.DateOfVaccinatedNew, receivingPatientCovid19.DateOfVaccinatedNew)
                .Set(t => t.Height, receivingPatientCovid19.Height)
                .Set(t => t.Weight, receivingPatientCovid19.Weight)

                //thông tin địa chỉ bệnh nhân
                .Set(t=> t.WardName, receivingPatientCovid19.WardName)
                .Set(t => t.DistrictName, receivingPatientCovid19.DistrictName)
                .Set(t => t.ProvinceName, receivingPatientCovid19.ProvinceName)
                .Set(t=> t.WardId, receivingPatientCovid19.WardId)
                .Set(t => t.DistrictId, receivingPatientCovid19.DistrictId)

                    //loại bệnh nhân
                    .Set(t => t.ReceiveType, receivingPatientCovid19.ReceiveType)
                //trạng thái xác nhận của bệnh nhân
                .Set(t => t.Verified, receivingPatientCovid19.Verified)
                //xét nghiệm nhanh
                .Set(t => t.QuickTestCovidNew, receivingPatientCovid19.QuickTestCovidNew)
                //xét nghiệm PCR
                .Set(t => t.PCRTestCovidNew, receivingPatientCovid19.PCRTestCovidNew)
                //Ngày bắt đầu điều trị
                .Set(t => t.BeginDateTreatment, receivingPatientCovid19.BeginDateTreatment)
                ;

                // All listed fields are written in one UpdateOne on a single document, so they
                // change together.
                _context.ReceivingPatientCovid19s.UpdateOne(t => t.Id.Equals(receivingPatientCovid19.Id), bld);


            }
            // The argument is returned as given, even when no record with its Id was found and
            // nothing was written.
            return receivingPatientCovid19;
        }

        /// <summary>
        /// Returns false when no record has the Id, and true after the update otherwise.
        /// </summary>
        public bool UpdateVerifiedStatus(ObjectId receivingPatientId, bool verified)
        {
            var result = false;
            var check = _context.ReceivingPatientCovid19s.AsQueryable().Where(t => t.Id.Equals(receivingPatientId)).FirstOrDefault();
            if (check != null)
            {
                var update = Builders<ReceivingPatientCovid19>.Update
                    .Set(t => t.Verified, verified);
                _context.ReceivingPatientCovid19s.UpdateOne(t => t.Id.Equals(receivingPatientId), update);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Recomputes HasDiseases for every treatment group record from its free-text
        /// PatientDiseases. It loads the whole collection into memory, sends one update per record,
        /// and always returns true.
        /// </summary>
        public bool MigratePatientDisease()
        {
            var treatmentPatients = _context.TreatmentPatientGroups.AsQueryable().ToList();
            foreach (var item in treatmentPatients)
            {
                // Empty text, or text containing "Không" anywhere, counts as no diseases. The test
                // is case-sensitive, so any other spelling counts as having diseases.
                if (string.IsNullOrEmpty(item.PatientDiseases) || item.PatientDiseases.Contains("Không"))
                {
                    item.HasDiseases = false;
                }
                else
                {
                    item.HasDiseases = true;
                }

                var update = Builders<TreatmentPatientGroup>.Update
                        .Set(t => t.HasDiseases, item.HasDiseases);
                _context.TreatmentPatientGroups.UpdateOne(t => t.Id.Equals(item.Id), update);
            }
            return true;
        }
    }
}
