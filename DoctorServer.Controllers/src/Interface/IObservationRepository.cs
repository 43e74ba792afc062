/*
 * Declares the storage contract for HisObservation records and the helpers around them: single and
 * batch writes, and reads scoped by visit, patient or observation type ids. It also covers getting
 * and setting values and evaluating ranges against an ObservationType and a Patient. Several reads
 * come as a pair of overloads, one keyed by an OTId and one by an OTCode string.
 */
using DoctorServer.Models;
using DoctorServer.Models.Request;
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface IObservationRepository
    {
        HisObservation AddObservation(HisObservation ob);
        HisObservation UpdateObservation(HisObservation ob);
        HisObservation SaveObservation(HisObservation ob);
        HisObservation SaveObservationAndNotUpdateTreatment(HisObservation ob);
        bool SaveObservations(List<HisObservation> ob);
        bool RemoveObservation(HisObservation ob);
        List<HisObservation> GetObservationOfVisits(List<ObjectId> visitIds, int observationCategory);
        /// <summary>
        /// GetValue returns object, while SetValue takes the value as a string and returns the
        /// observation.
        /// </summary>
        object GetValue(HisObservation obser);
        HisObservation SetValue(HisObservation obser, string value);
        /// <summary>
        /// Returns the result as object and hands back the bounds through minValue and maxValue.
        /// The bounds are nullable decimals, so either can come back without a value. Because value
        /// is dynamic, its type is only checked at run time.
        /// </summary>
        object GetRangeType(ObservationType oT, dynamic value, Patient patient, HisObservation observation, List<OTRangeProperty> lstApplyTo, out decimal? minValue, out decimal? maxValue);
        List<ListRange> GetListRangeText(List<ExtraRange> extraRanges, List<OTRangeProperty> lstOTP);
        bool AddListObservation(List<HisObservation> lstobs);
        bool DeleteListObservation(List<ObjectId> lstobs);
        HisObservation GetObservationByVisitId(ObjectId visitId, ObjectId OTId);
        List<HisObservation> GetObservationsRecentByVisitId(ObjectId patientId, ObjectId visitId, List<ObjectId> OTId);
        List<HisObservation> GetObservationsMostRecent(ObjectId patientId, List<ObjectId> OTId);
        List<HisObservation> GetObservationsByVisitId(ObjectId visitId, List<ObjectId> OTId);
        HisObservation GetObservationByPatientId(ObjectId patientId, ObjectId OTId);
        List<HisObservation> GetByPatientId(ObjectId patientId);
        List<HisObservation> GetListObservationByVisitId(ObjectId visitId);
        List<HisObservation> AllObservationByVisitId(ObjectId visitId);
        HisObservation CheckExistByReferenceCode(string ReferenceID, string ReferenceSystem);
        OTMetadata ObservationToOTMetadata(HisObservation observation, string otCode, DataType dataType);
        bool MigrateCovidNumberAndVaccinated();
        List<HisObservation> GetObservationsByOTIds(List<ObjectId> OTIds);
        HisObservation GetObservationByPatientId(ObjectId patientId, string OTCode);
        HisObservation GetObservationByVisitId(ObjectId visitId, string OTCode);
    }
}
