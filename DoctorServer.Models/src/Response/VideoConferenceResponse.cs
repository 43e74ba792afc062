/*
 * Describes a video room: its creator, room id, name, password, patient name, participant list,
 * start date, group and whether it has started.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class VideoConferenceResponse
    {
        public string CreatorId { get; set; }
        public string RoomId { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public string PatientName { get; set; }
        public List<string> Participants { get; set; }     
        public DateTime StartDate { get; set; }
        public string GroupId { get; set; }
        public bool IsStarted { get; set; }
    }
}
