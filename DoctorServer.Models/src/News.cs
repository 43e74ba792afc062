/*
 * News article document with category tags; ToJson builds an anonymous object for output.
 */
using System.Collections.Generic;
using DoctorServer.Models.EmbedClass;

using MongoDB.Bson;

namespace DoctorServer.Models
{
	public class News : MongoObject
	{
		public string Title { get; set; }
		public string Description { get; set; }
		public string Thumbnail { get; set; }
		public string UrlName { get; set; }
		public string Content { get; set; }
		public ObjectId CreatorId { get; set; }
		public string CreatorName { get; set; }
		public bool IsDeleted { get; set; }
		public List<NewsTag> ListCategory { get; set; }

		/// <summary>
		/// Both ObjectIds become their hex string form, IsDeleted is left out of the result, and
		/// CreatedDate comes from the MongoObject base.
		/// </summary>
		public object ToJson()
		{
			return new
			{
				Id = this.Id.ToString(),
				this.Title,
				this.Description,
				this.Thumbnail,
				this.UrlName,
				this.Content,
				CreatorId = this.CreatorId.ToString(),
				this.CreatorName,
				this.ListCategory,
				this.CreatedDate
			};
		}
	}
}
