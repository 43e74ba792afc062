/*
 * Stored chat channel with a name and thumbnail, a summary of the last message sent, lists of
 * member, removed and admin user ids, and optional patient, patient-user, doctor and visit links.
 * ExistMember answers whether a given id belongs to the channel.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
    public class ConversationChannel : MongoObject
    {
        public string Name { get; set; }

        public string Thumbnail { get; set; }

        public ObjectId LastSenderId { get; set; }

        public string LastSenderName { get; set; }

        public string LastSenderAvatar { get; set; }

        public string LastMessage { get; set; }

        public string LastMessageType { get; set; }

        public DateTime LastSendAt { get; set; }

        public List<ObjectId> UserIds { get; set; }

        public List<ObjectId> RemovedUserIds { get; set; }

        public List<ObjectId> Admins { get; set; }

        public ObjectId? PatientId { get; set; }

        public ObjectId? PatientUserId { get; set; }
        public ObjectId? DoctorId { get; set; }
        public ObjectId? VisitId { get; set; }

        public ConversationType? ConversationType { get; set; }

        /// <summary>
        /// Returns true when memberId equals PatientId or appears in UserIds; RemovedUserIds and
        /// Admins are not checked. A null PatientId never matches, and UserIds must be non-null
        /// whenever the PatientId test fails.
        /// </summary>
        public bool ExistMember(ObjectId memberId)
        {
            if (PatientId == memberId)
                return true;
            if (UserIds.Contains(memberId))
                return true;
            return false;
        }
    }
}
