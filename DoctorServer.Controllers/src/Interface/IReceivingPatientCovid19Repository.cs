/*
 * Declares storage of ReceivingPatientCovid19 records and their linked FirstRecordCovid19 records.
 * Add and update return the stored record, and the filter query reports its total through an out
 * parameter. Further calls link a record to a patient, set its verified state, list records per
 * user and look up existing matches.
 */
using System;
using System.Collections.Generic;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using MongoDB.Bson;

namespace DoctorServer.Controllers.Interface
{
    public interface IReceivingPatientCovid19Repository
    {
        ReceivingPatientCovid19 Add(ReceivingPatientCovid19 receivingPatientCovid19);
        ReceivingPatientCovid19 Update(ReceivingPatientCovid19 receivingPatientCovid19);
        ReceivingPatientCovid19 GetById(ObjectId objectId);
        List<ReceivingPatientCovid19> GetByFilter(ReceivingPatientCovid19Filter request, out long total);
        FirstRecordCovid19 AddFirstRecordCovid19(FirstRecordCovid19 firstRecordCovid19);
        FirstRecordCovid19 GetFirstRecordCovid19ById(ObjectId objectId);
        FirstRecordCovid19 GetFirstRecordCovid19ByReceivingPatientCovid19Id(ObjectId objectId);
        ReceivingPatientCovid19 GetByFamilyMemberId(ObjectId objectId);
        bool SetPatient(ReceivingPatientCovid19 receivingPatientCovid19, ObjectId patientId);
        bool MigrateReceivedPatient();
        bool MigratePatientDisease();
        List<ReceivingPatientCovid19> GetListRegisteredPatient(ObjectId userId, int skip, int take, out long total);
        bool UpdateVerifiedStatus(ObjectId receivingPatientId, bool verified);
        /// <summary>
        /// Matches on name, an optional birth date, province, district and ward ids, and phone. It
        /// returns a list, so more than one match can come back.
        /// </summary>
        List<ReceivingPatientCovid19> CheckExist(string FullName, DateTime? DOB, string ProvinceId, string DistrictId, string WardId, string Phone);

        ReceivingPatientCovid19 UpdateAllName(ObjectId objectId);
    }
}
