/*
 * Declares writing and reading MedicalLog entries scoped by group, visit and patient.
 */
using MongoDB.Bson;
using System;
using System.Collections.Generic;
using DoctorServer.Models;

namespace DoctorServer.Controllers.Interface
{
    public interface ILogRepository
    {
        /// <summary>
        /// Old value, new value and object name are dynamic, so values of any shape can be passed.
        /// Action and module come from LogAction and LogModule.
        /// </summary>
        void InsertMedicalLog(ObjectId GroupId, ObjectId VisitId, ObjectId PatientId, ObjectId ActorId, dynamic OldValue, dynamic NewValue,
           ObjectId ObjectId, dynamic ObjectName, LogAction Action, LogModule Module);

        List<MedicalLog> GetListLog(ObjectId GroupId, ObjectId VisitId, ObjectId PatientId, DateTime from, DateTime to);
        /// <summary>
        /// Takes the same filters as GetListLog but returns a count instead of the entries.
        /// </summary>
        long CountListLog(ObjectId GroupId, ObjectId VisitId, ObjectId PatientId, DateTime from, DateTime to);

        List<MedicalLog> GetMedicalLogByUser(ObjectId userId, int skip, int take, out long total);
    }
}
