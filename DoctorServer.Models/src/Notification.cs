/*
 * Per-user notification document with a type, reference details, HTML content, and two separate
 * flags, Viewed and IsNew.
 */
using System;
using MongoDB.Bson;

namespace DoctorServer.Models
{
	public class Notification : MongoObject
	{
		public ObjectId UserId { get; set; }
		public NotificationType Type { get; set; }
		public string ReferenceInfo { get; set; }
		public string ReferenceName { get; set; }
		public string ImageLink { get; set; }
		public string Link { get; set; }
		public string ContentHtml { get; set; }
		public string ActionHtml { get; set; }
		public bool Viewed { get; set; }
		public bool IsNew { get; set; }
		/// <summary>
		/// DateLog is separate from the inherited CreatedDate and has no default value.
		/// </summary>
		public DateTime DateLog { get; set; }
	}
}
