/*
 * Reminder sample types. The base holds id, group, creator, title, detail and an int
 * MinutesBeforeReminder. WorkReminderSampleReturn adds the int fields Stt and SttResult, and
 * WorkReminderSampleListResponse wraps a list of those with an ItemCount.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class WorkReminderSampleResponse
    {
        public string Id { get; set; }
        public string GroupId { get; set; }
        public string CreatorId { get; set; }
        public string Title { get; set; }
        public string Detail { get; set; }
        public int MinutesBeforeReminder { get; set; }
    }

    [Serializable]
    public class WorkReminderSampleReturn : WorkReminderSampleResponse
    {
        public int Stt { get; set; }
        public int SttResult { get; set; }
    }

    [Serializable]
    public class WorkReminderSampleListResponse
    {
        /// <summary>
        /// ItemCount is set on its own, and nothing here ties it to Source.Count.
        /// </summary>
        public List<WorkReminderSampleReturn> Source { get; set; }
        public int ItemCount { get; set; }
    }
}
