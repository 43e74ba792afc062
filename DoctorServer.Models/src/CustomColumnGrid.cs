/*
 * Stored per-user column layout for a named grid, with an optional group id; a null GroupId means
 * no group is set.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson;

namespace DoctorServer.Models
{
    public class CustomColumnGrid : MongoObject
    {
        public ObjectId UserId { get; set; }

		public List<GridColumn> Columns { get; set; }

		public string GridName { get; set; }

		public ObjectId? GroupId { get; set; } // hien thi tren group
        
    }
}
