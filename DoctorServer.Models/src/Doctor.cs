using System;
using System.Collections.Generic;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
    public class Doctor: MongoObject
    {
        /// <summary>
        /// Group ids ma thang nay dg tham gia
        /// </summary>
        public List<ObjectId> JoinedGroupIds { get; set; }

        /// <summary>
        /// Visits are kept in separate id lists: created, group parent, group shared and group
        /// created.
        /// </summary>
        public List<ObjectId> CreatedVisitIds { get; set; }

        public List<ObjectId> GroupParentVisitIds { get; set; }
        public List<ObjectId> GroupSharedVisitIds { get; set; }
        public List<ObjectId> GroupCreatedVisitIds { get; set; }

        public List<ObjectId> SharedGroupIds { get; set; }
        public List<ObjectId> SearchablePerIds { get; set; }
      
        /// <summary>
        /// ObjectId keys are not strings, so the map is stored as an array of key/value documents
        /// instead of a subdocument.
        /// </summary>
        [BsonDictionaryOptions(MongoDB.Bson.Serialization.Options.DictionaryRepresentation.ArrayOfDocuments)]
        public Dictionary<ObjectId, DoctorGroupView> GroupViews {set;get;}
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }    
        /// <summary>
        /// Joins the names with spaces and skips an empty first or middle name. LastName has no leading
        /// space when both are empty: "X", null, "Z" gives "X Z", and null, null, "Z" gives "Z". A null
        /// LastName after a non-empty first name leaves a trailing space.
        /// </summary>
        public string GetFullName()
        {
            var str = (string.IsNullOrEmpty(FirstName) ? "" : FirstName) + (string.IsNullOrEmpty(MiddleName) ? "" : (string.IsNullOrEmpty(MiddleName) ? "" : " " + MiddleName));
            return str + (string.IsNullOrWhiteSpace(str) ? LastName : " " + LastName);
        }

        

    }

    public class DoctorGroupView
    {
        public string Name { get; set; }
        public ObjectId CategoryId { get; set; }
    }

    public class AdminObject
    {
        public ObjectId UserId { get; set; }
        public bool IsDeleted { get; set; } = false;
    }

    public class GroupToken:MongoObject
    {
        public ObjectId GroupId { get; set; }
        public string Token { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime ExpiryDate { get; set; }
        public int Status { get; set; }
    }
}
