using DoctorServer.Models.Utility;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System;

namespace DoctorServer.Models
{
    /// <summary>
    /// Invitation of a user into a group. The invitee's name is stored split into first, middle
    /// and last name. Once ExpireDate has passed the invitation is no longer listed.
    /// </summary>
    public class Invitation : MongoObject
    {
        public ObjectId InvitedGroupId { get; set; }
        public ObjectId InviteByUserId { get; set; }
        public ObjectId InvitedUserId { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Note { get; set; }
        public UserType UserType { get; set; }
        public InvationStatus Status { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime DateCreated { get; set; }
        /// <summary>
        /// Null until the status is changed.
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? DateUpdate { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime ExpireDate { get; set; }
    }
}
