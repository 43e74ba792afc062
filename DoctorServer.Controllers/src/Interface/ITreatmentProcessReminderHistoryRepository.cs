/*
 * Declares the reminder history log: a query by process, patient, clinical info form and send
 * date, and an add that reports success as a bool.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface ITreatmentProcessReminderHistoryRepository
    {
        List<TreatmentProcessReminderHistory> GetByTreatmentProcessIdAndDate(ObjectId treatmentProcessId, ObjectId patientId, ObjectId clinicalInfoFormId, DateTime dateSendNotify);
        bool AddHistory(TreatmentProcessReminderHistory data);
    }
}
