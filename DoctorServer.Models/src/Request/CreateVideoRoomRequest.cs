/*
 * Describes a video room to create for a visit and group: its id, name, participant ids,
 * conference link, patient and an optional start time.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class CreateVideoRoomRequest
    {
        public string RoomId { get; set; }
        public string Name { get; set; }
        public string VisitId { get; set; }
        public string GroupId { get; set; }
        public List<string> ParticipantIds { get; set; }
        public string VideoConferenceLink { get; set; }
        public DateTime? StartDate { get; set; }
        public string PatientId { get; set; }
    }
}
