/*
 * PatientFamilyMember links a family member, by name and relationship, to an owning user, and may
 * point at a full Patient through the nullable PatientId. PatientInfo is a flat summary with its
 * own Id and is not a MongoObject.
 */
using System;
using MongoDB.Bson;

namespace DoctorServer.Models
{
    public class PatientFamilyMember : MongoObject
    {
        public ObjectId UserId { get; set; }
        public ObjectId OwnerId { get; set; }
        public string FullName { get; set; }
        public string FullNameUnsign { get; set; }
        public string RelationShip { get; set; }
        public int PatientStatus { get; set; }
        /// <summary>
        /// Nullable, so a family member can exist without a linked Patient record.
        /// </summary>
        public ObjectId? PatientId { get; set; }
        public bool IsDeleted { get; set; }
        public ObjectId CreatorId { get; set; }
        public ObjectId ModifiedId { get; set; }
    }
    public class PatientInfo
    {
        public MongoDB.Bson.ObjectId Id { get; set; }
        public string ImageUrl { get; set; }
        public string DOBString { get; set; }
        public DateTime DOB { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public Utility.Sex Gender { get; set; }
        public float Weight { get; set; }
        public float Height { get; set; }
        public string IdNumber { get; set; }
        public MongoDB.Bson.ObjectId CreatorId { get; set; }

    }
}
