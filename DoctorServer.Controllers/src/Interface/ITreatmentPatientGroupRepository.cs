/*
 * Declares the contract for treatment patient group records. Most members take a whole
 * TreatmentPatientGroup and update part of it, returning either a bool or the updated record.
 * Others act on a patient or visit id. Search pages with skip and take and reports total as a
 * long. The two Migrate methods take no arguments and return a bool.
 */
using DoctorServer.Models;
using DoctorServer.Models.Request;
using MongoDB.Bson;
using System;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface ITreatmentPatientGroupRepository
    {
        bool CheckPatientExist(ObjectId patientId);
        TreatmentPatientGroup Add(TreatmentPatientGroup treatmentPatientGroup);
        TreatmentPatientGroup Update(TreatmentPatientGroup treatmentPatientGroup);
        bool UpdateAddress(TreatmentPatientGroup treatmentPatientGroup);
        TreatmentPatientGroup UpdateSOSRange(TreatmentPatientGroup treatmentPatientGroup);
        /// <summary>
        /// Three setters cover the disease text, the minimum SOS range, and both at once, so a
        /// caller changing both values can make the single combined call.
        /// </summary>
        bool SetPatientDiseases(TreatmentPatientGroup treatmentPatientGroup, string  diseases);
        bool SetMinSOSRange(TreatmentPatientGroup treatmentPatientGroup, int minValue);
        bool SetMinSOSRangeAndPatientDiseases(TreatmentPatientGroup treatmentPatientGroup, int minValue,string diseases);
        bool SetInfoFromReceivingPatientGroup19(TreatmentPatientGroup treatmentPatientGroup);
        TreatmentPatientGroup UpdateSOSRangeAndVital(TreatmentPatientGroup treatmentPatientGroup);
        /// <summary>
        /// Works from a patient id and a current visit id rather than a loaded record, and returns
        /// the updated group.
        /// </summary>
        TreatmentPatientGroup UpdateSOSRangeByVisit(ObjectId patientId, ObjectId currentVisit);
        TreatmentPatientGroup GetById(ObjectId patientId);
        bool SetUserReportAndUpdateLstVitalSigns(TreatmentPatientGroup treatmentPatientGroup);
        bool UpdateStatusTreatmentPatientGroup(ObjectId patientId, bool IsEnd, int TypeEnd, DateTime? DateEnd);
        bool SetIsTest(ObjectId treatmentId);
        bool SetUnReport(ObjectId objectId);
        bool SetUserReported(ObjectId patiendId);
        bool SetTotalNewPrescription(ObjectId visitId);
        bool SetExaminedStatus(ObjectId visitId, ObjectId doctorId, string doctorName);

        /// <summary>
        /// Total is a long here and, as an out parameter, must be set before the method returns.
        /// </summary>
        List<TreatmentPatientGroup> SearchPatient(string textSearch, ObjectId groupId, int skip, int take, out long total);
        bool MigrateMinSOSRange();
        bool MigrateAddressFromReceive();
        List<TreatmentPatientGroup> GetAll();
        List<TreatmentPatientGroup> SearchTreatment();
        bool SaveTestTreatment(TreatmentPatientGroup treatmentPatientGroup);
        bool UpdateCovidNumber(TreatmentPatientGroup treatmentPatientGroup);
        List<TreatmentPatientGroup> GetAllPatientNoUser();
        void UpdateTreatmentModifiedDate(ObjectId patientId);
        /// <summary>
        /// Updates one observation value using its observation type. UpdateOTValues below takes
        /// lists of observations and types for several values in one call.
        /// </summary>
        TreatmentPatientGroup UpdateOTValue(TreatmentPatientGroup treatmentPatientGroup, HisObservation observation, ObservationType observationType);
        TreatmentPatientGroup UpdateOTValues(TreatmentPatientGroup treatmentPatientGroup, List<HisObservation> observations, List<ObservationType> observationTypes);

    }
}
