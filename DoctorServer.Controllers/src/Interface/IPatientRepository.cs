/*
 * Declares the storage contract for Patient records. It covers reads by id, code, user account or
 * reference code; create, update, status and history writes; a duplicate search; and two
 * SearchPatient overloads. Every write returns a success flag, and the paged list queries report
 * the overall count through an out long.
 */
using System;
using System.Collections.Generic;
using DoctorServer.Models;
using MongoDB.Bson;
using System.Threading.Tasks;
using DoctorServer.Models.Request;
using DoctorServer.Models.Response;

namespace DoctorServer.Controllers.Interface
{
    public interface IPatientRepository
    {
        Patient GetPatientById(ObjectId objectId);
        List<Patient> GetPatientByIds(List<ObjectId> patientIds);
        bool SavePatient(Patient patient);
        bool SavePatientImage(ObjectId objectId, string imageUrl);
        bool CreatePatient(Patient patient);
        bool UpdatePatientInfo(Patient patient);
        bool RemovePatient(ObjectId patientId);
        /// <summary>
        /// Going by its name, true means the code is not yet used, which is the reverse of an
        /// exists check; GetTotalPatientByCode returns a count instead.
        /// </summary>
        bool CheckPatientCodeNotExisted(string code);

        /// <summary>
        /// The only asynchronous method in this interface. It matches on several identity fields,
        /// with dob passed as a string rather than a DateTime.
        /// </summary>
        Task<List<Patient>> GetPatientDuplicatesAsync(string fullname, DoctorServer.Models.Utility.Sex sex, string dob, string idNumber, string phoneNo, string email);
        List<Patient> GetPatientListByIds(List<ObjectId> Ids);

        bool SavePatientStatus(ObjectId objectId, DoctorServer.Models.Utility.AccountStatus accountStatus);

        bool SaveMedicalHistory(ObjectId objectId, string note, ObjectId userId);

        bool SaveVaccineHistory(ObjectId objectId, string note, ObjectId userId);

        /// <summary>
        /// The first overload takes one free text plus a score and an isLoop flag. The second
        /// splits the search into separate fields such as code, name, birth date, identity number
        /// and address parts, and returns SearchPatientResponseHIS items.
        /// </summary>
        List<PatientResponse> SearchPatient(string textSearch, ObjectId groupId, int score, int skip, int take, out long total, bool isLoop);
        List<SearchPatientResponseHIS> SearchPatient(ObjectId groupId, string textSearch, string patientCode, string fullName, string dob, DoctorServer.Models.Utility.Sex gender, string cmnd, string phone, string email, string address, string province, string district, string ward, int score, int skip, int take, out long total);
        bool SavePatientInfo(PatientInfo request);

        object SelectPatient(ObjectId Id);

        PatientOtherInfoResponse GetOtherInfo(ObjectId objectId);

        Patient GetFirstPatientByUserId(ObjectId userId);
        Patient GetFirstPatientByNewUserAccount(ObjectId userId);

        Patient GetPatientByCode(string code);
        int GetTotalPatientByCode(string code);

        Patient GetPatientByCodeAndHis( string patientCode,string hisCode);
        VisitReturn GetCommonInfoForPatient(ObjectId objectId);
        Patient GetPatientByEmailNameCodeReferenceCode(string email, string fullName, string code, string referenceCode, DateTime dob);

        List<Patient> GetAllPatientByReferenceCode(string referenceCode);
        List<Patient> GetAllPatient();
        List<Patient> GetAllPatientByGroup(string patientName, string patientCode, ObjectId groupId, List<ObjectId> DAGIds, int skip, int take, out long total);
        bool UpdatePatientFullNameInfo(Patient patient);
    }
}
