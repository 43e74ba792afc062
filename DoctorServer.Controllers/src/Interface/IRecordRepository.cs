/*
 * Declares Record storage tied to visits, patients, forms and users. Creation returns the new id,
 * while updates, data state changes and removal return a success flag.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface IRecordRepository
    {
        /// <summary>
        /// Builds the record from separate ids and strings rather than taking a Record object,
        /// unlike UpdateRecordToVisit.
        /// </summary>
        ObjectId AddRecordToVisit(ObjectId visitId, ObjectId formId, ObjectId userId, ObjectId patientId, string name, string source);
        bool UpdateRecordToVisit(Record record);
        bool UpdateRecordDataState(ObjectId id, DoctorServer.Models.Utility.DataState state);
        List<Record> GetByVisitId(ObjectId id);
        Record GetLastRecordByVisitId(ObjectId visitId, ObjectId patientId);
        Record GetById(ObjectId id);
        List<Record> GetAllByPatientAndUserId(ObjectId patientId, ObjectId userId);
        List<Record> GetAllByPatientAndFormId(ObjectId patientId, ObjectId formId);
        bool RemoveRecord(ObjectId recordId);
    }
}
