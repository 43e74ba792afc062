/*
 * News category stored with a parent link, plus a tree-node type keyed by string ids.
 */
using System.Collections.Generic;
using DoctorServer.Models.EmbedClass;

using MongoDB.Bson;

namespace DoctorServer.Models
{
	public class NewsCategory : MongoObject
	{
		public string Name { get; set; }
		public ObjectId ParentId { get; set; }
		public bool IsDeleted { get; set; }
		public bool IsLeaf { get; set; }

		/// <summary>
		/// ParentId is converted to a string, while Name and the two flags are copied as they are.
		/// </summary>
		public object ToJson()
		{
			return new
			{
				this.Name,
				ParentId = this.ParentId.ToString(),
				this.IsDeleted,
				this.IsLeaf,
			};
		}
	}

	public class NewsCategoryRecursion
	{
		public string Name { get; set; }
		public string Id { get; set; }
		public List<NewsCategoryRecursion> Childs { get; set; }
	}
}
