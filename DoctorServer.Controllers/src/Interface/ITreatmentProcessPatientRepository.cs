/*
 * Declares storage for treatment process patient records. It covers lookup by record, patient or
 * process id, add, update by id, ending treatment, reading process logs for a patient, and listing
 * the entries to remind.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface ITreatmentProcessPatientRepository
    {
        TreatmentProcessPatient GetById(ObjectId id);
        TreatmentProcessPatient GetByPatientId(ObjectId id);
        TreatmentProcessPatient GetByTreatmentProcessId(ObjectId id);
        bool Add(TreatmentProcessPatient request);
        bool Update(TreatmentProcessPatient request, ObjectId oId);
        List<ProcessLog> GetLogsByPatientId(ObjectId id);
        bool UpdateEndTreatment(ObjectId patientId);
        List<TreatmentProcessPatient> GetListToRemind();
    }
}
