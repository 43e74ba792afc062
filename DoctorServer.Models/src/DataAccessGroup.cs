/*
 * Stored access group with a GroupId, a creator id, a name, a description and the ids of its
 * member users.
 */
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Models
{
    public class DataAccessGroup : MongoObject
    {
        /// <summary>
        /// Group cha
        /// </summary>
        public ObjectId GroupId { get; set; }
        
        public ObjectId CreatorId { get; set; }

		public string Name { get; set; }
        public string Description { get; set; }

		public List<ObjectId> UserIds { get; set; }


    }
}
