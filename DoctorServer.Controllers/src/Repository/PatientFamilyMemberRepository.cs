/*
 * Keeps family-member records in a MongoDB collection, which is reached through a DatabaseContext
 * built from the app settings. AddMember links a member to an owner patient. The first time that
 * owner appears, it also inserts a record for the owner, using details read from the patient
 * repository. The two update methods find a record by id, then change selected fields with an
 * UpdateOne filtered on that id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using Microsoft.Extensions.Options;

namespace DoctorServer.Controllers.Repository
{
    public class PatientFamilyMemberRepository : IPatientFamilyMemberRepository
    {
        private readonly DatabaseContext _context;

        private readonly IPatientRepository _patientRepository;

        /// <summary>
        /// Each instance opens its own DatabaseContext, and only AddMember uses the patient
        /// repository.
        /// </summary>
        public PatientFamilyMemberRepository(IOptions<AppSettings> settings, IPatientRepository patientRepository)
        {
            _context = new DatabaseContext(settings);

            _patientRepository = patientRepository;
        }

        public bool AddMember(PatientFamilyMember patientFamily)
        {
            if(patientFamily.OwnerId != ObjectId.Empty)
            {
                // Any record, deleted or not, that names this owner as owner or as patient means
                // the owner row exists. For example, once owner A's row (OwnerId=A, PatientId=A)
                // exists, later members of A skip straight to their own insert.
                var exsited = _context.PatientFamilyMembers.AsQueryable()
                    .Where(t => 
                        t.OwnerId == patientFamily.OwnerId || 
                        t.PatientId == patientFamily.OwnerId
                    ).FirstOrDefault();

                if(exsited == null)
                {
                    // add chủ hộ dô trước
                    PatientFamilyMember ownerPatient = new PatientFamilyMember();
                    ownerPatient.OwnerId = patientFamily.OwnerId;
                    ownerPatient.PatientId = patientFamily.OwnerId;
                    ownerPatient.RelationShip = "CHỦ HỘ";
                    ownerPatient.CreatorId = patientFamily.UserId;
                    ownerPatient.ModifiedId = patientFamily.UserId;
                    ownerPatient.IsDeleted = false;

                    /// lấy thông tin bệnh nhân
                    Patient patient = _patientRepository.GetPatientById(patientFamily.OwnerId);

                    // The owner row takes its user and names from the stored patient, not from the
                    // incoming member, and gets status 2, the value SetReceived also sets.
                    ownerPatient.UserId = patient.UserId;
                    ownerPatient.FullName = patient.FullName;
                    ownerPatient.FullNameUnsign = patient.FullNameUnsign;
                    ownerPatient.PatientStatus = 2;
                    ownerPatient.IsDeleted = false;

                    _context.PatientFamilyMembers.InsertOne(ownerPatient);
                }
            }

            // The member is inserted in every case, even when OwnerId is empty and no owner row is
            // considered.
            _context.PatientFamilyMembers.InsertOne(patientFamily);

            return true;
        }

        public PatientFamilyMember GetById(ObjectId id)
        {
            var patientFamilyMemeber = _context.PatientFamilyMembers.AsQueryable().Where(t => t.Id == id).FirstOrDefault();
            return patientFamilyMemeber;
        }

        public List<PatientFamilyMember> GetListMemberByUserId(ObjectId userId, ObjectId OwnerId)
        {
            // Either the user or the owner must match, and records with IsDeleted true are
            // excluded.
            var listPatients = _context.PatientFamilyMembers.AsQueryable().Where(
                t => 
                    (t.UserId == userId || 
                    t.OwnerId == OwnerId) &&
                    t.IsDeleted == false
            ).ToList();

            return listPatients;
        }

        /// <summary>
        /// If no record matches, nothing changes; exceptions are caught, so the result is always
        /// true.
        /// </summary>
        public bool SetReceived(ObjectId Id, ObjectId PatientId)
        {
            try{
                var patientMemeber = _context.PatientFamilyMembers.AsQueryable().Where(t => t.Id == Id).FirstOrDefault();
                if(patientMemeber != null)
                {
                    var filterBuilder = Builders<PatientFamilyMember>.Filter;
                    var filter = filterBuilder.Eq(s => s.Id, Id);

                    var builders = Builders<PatientFamilyMember>.Update
                        .Set(t => t.PatientStatus , 2)
                        .Set(t => t.PatientId, PatientId)
                        .Set(t => t.ModifiedDate, DateTime.Now);
                        

                    _context.PatientFamilyMembers.UpdateOne(filter, builders);
                }
            }catch(Exception){
                
            }

            return true;
        }

        /// <summary>
        /// Only the two names, the relationship and the modified time are overwritten; other
        /// incoming fields are ignored.
        /// </summary>
        public bool UpdateMember(PatientFamilyMember patientFamily)
        {
            try{
                /// get patient family member 
                var patientMemeber = _context.PatientFamilyMembers.AsQueryable().Where(t => t.Id == patientFamily.Id).FirstOrDefault();
                if(patientMemeber != null)
                {
                    var filterBuilder = Builders<PatientFamilyMember>.Filter;
                    var filter = filterBuilder.Eq(s => s.Id, patientFamily.Id);

                    var builders = Builders<PatientFamilyMember>.Update
                        .Set(t => t.FullName , patientFamily.FullName)
                        .Set(t => t.FullNameUnsign , patientFamily.FullNameUnsign)
                        .Set(t => t.RelationShip, patientFamily.RelationShip)
                        .Set(t => t.ModifiedDate, DateTime.Now);
                        

                    _context.PatientFamilyMembers.UpdateOne(filter, builders);
                }
            }catch(Exception){
                
            }

            return true;
        }

    }
}
