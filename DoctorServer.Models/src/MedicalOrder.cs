/*
 * Describes orders: MedicalOrder is a definition that lists the groups it belongs to,
 * MedicalOrderVisit ties an order to a patient's visit, and MedicalOrderResponse records responses
 * embedded in that visit order.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson;

namespace DoctorServer.Models
{
	public class MedicalOrder : MongoObject
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public OrderType Type { get; set; }
		public OrderPrivacy Privacy { get; set; }
		public List<ObjectId> GroupIds { get; set; }
		public ObjectId CreatorId { get; set; }
		public ObjectId ModifierId { get; set; }
		public bool IsDeleted { get; set; }
	}

	/// <summary>
	/// Copies of Name, Description and Type sit next to MedicalOrderId, so they can differ from the
	/// referenced MedicalOrder if either one changes.
	/// </summary>
	public class MedicalOrderVisit : MongoObject
	{
		public ObjectId MedicalOrderId { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public OrderType Type { get; set; }
		public ObjectId GroupId { get; set; }
		public ObjectId VisitId { get; set; }
		public ObjectId PatientId { get; set; }
		public ObjectId CreatorId { get; set; }
		public ObjectId ModifierId { get; set; }
		public ObjectId ExecutorId { get; set; }
		public DateTime? ExecuteDate { get; set; }
		public MedicalOrderStatus Status { get; set; }
		public string OtherInfo { get; set; }
		public List<MedicalOrderResponse> OrderResponse { get; set; }
	}

	/// <summary>
	/// Not a MongoObject: entries have no Id and exist only inside MedicalOrderVisit.OrderResponse,
	/// and the status here is free text rather than an enum.
	/// </summary>
	public class MedicalOrderResponse
	{
		public string Request { get; set; }
		public DateTime? Date { get; set; }
		public string Who { get; set; }
		public string OrderStatus { get; set; }
		public string Description { get; set; }
		public string Fulfillment { get; set; }
	}
}
