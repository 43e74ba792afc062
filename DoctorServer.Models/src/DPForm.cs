using System.Collections.Generic;

using MongoDB.Bson;

namespace DoctorServer.Models
{
	/// <summary>
	/// A form template; stored in the "DPForm" collection, its elements in FormElement documents
	/// with FormId set to this Id. Deletion is soft (IsDeleted). Who sees a form follows GroupId,
	/// CreatorId and RangeSharing. UnsignName is the unaccented name used for search and is not
	/// derived from Name here. Elements and Panel are raw strings stored as given.
	/// </summary>
	public class DPForm : MongoObject
	{
		public string Name { get; set; }
		public string UnsignName { get; set; }
		public string Description { get; set; }
		public ObjectId GroupId { get; set; }
		public ObjectId CreatorId { get; set; }
		public bool IsDeleted { get; set; }
		public bool IsUsed { get; set; }
		public PrivacyPolicy RangeSharing { get; set; }
		public PrivacyUse PrivacyUse { get; set; }
		public string ROS { get; set; }
		public ObjectId ROSCategoryId { get; set; }
		public int Type { get; set; }
		public List<PageForm> Pages { get; set; }
		public List<FormFormula> Formulas { get; set; }
		public List<CommonInfoEmbeded> CommonInfos { get; set; }
		public string Elements { get; set; }
		public string Panel { get; set; }
	}
}
