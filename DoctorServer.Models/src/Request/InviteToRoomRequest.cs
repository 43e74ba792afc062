/*
 * Two serializable room payloads. InviteToRoomRequest sends a list of user ids into a group's room
 * for a visit and a patient with a message. AcceptToRoomRequest answers by NotifiId for one user
 * id and patient, with a user list and message.
 */
using DoctorServer.Models.Response;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class InviteToRoomRequest
    {
        public string GroupId { get; set; }
        public string VisitId { get; set; }
        public string PatientId { get; set; }
        public List<string> Users { get; set; }
        public string Message { get; set; }
    }
    [Serializable]
    public class AcceptToRoomRequest
    {
        public string NotifiId { get; set; }
        public string UserId { get; set; }
        public string PatientId { get; set; }
        public List<string> Users { get; set; }
        public string Message { get; set; }
    }
}
