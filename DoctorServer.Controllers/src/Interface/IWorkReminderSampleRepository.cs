/*
 * Declares create, update, delete, single fetch and filtered search for WorkReminderSample
 * records, and the write operations report success through a bool.
 */
using DoctorServer.Models;
using DoctorServer.Models.Request;
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface IWorkReminderSampleRepository    {
        bool InsertWorkReminderSample(WorkReminderSample sample);
        bool UpdateWorkReminderSample(WorkReminderSample sample);
        bool DeleteWorkReminderSample(ObjectId id);
        WorkReminderSample GetWorkReminderSample(ObjectId id);
        /// <summary>
        /// total is an out parameter, so every implementation must assign it before returning.
        /// </summary>
        List<WorkReminderSample> SearchWorkReminderSample(WorkReminderSampleFilter searchFilter, int score, out int total);
    }
}
