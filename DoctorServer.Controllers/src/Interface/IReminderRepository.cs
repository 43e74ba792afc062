/*
 * Declares Reminder storage: insert, update, delete by id with the current user, paged lists per
 * group or patient with an int total, a scored full text search, and log lookup.
 */
using DoctorServer.Models;
using DoctorServer.Models.Request;
using MongoDB.Bson;
using System;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface IReminderRepository
    {
        bool InsertReminder(Reminder reminder);
        bool UpdateReminder(Reminder reminder);
        bool DeleteReminder(ObjectId id, ObjectId currentUserId);
        Reminder GetReminder(ObjectId id);

        List<Reminder> GetReminders();
        List<Reminder> GetRemindersOfGroup(ObjectId groupId, int skip, int take, out int total);
        List<Reminder> GetRemindersOfPatient(ObjectId patientId, int skip, int take, out int total);

        List<Reminder> SearchFulltextReminder(ReminderSearchFulltextFilter searchFilter, int score, out int total);

        /// <summary>
        /// Reads reminders within a from and to window; UpdateToIsReminded then takes a single
        /// reminder id.
        /// </summary>
        List<Reminder> GetListToReminder(DateTime from, DateTime to);
        void UpdateToIsReminded(ObjectId id);

        List<ReminderLog> GetReminderLogById(ObjectId Id);
    }
}
