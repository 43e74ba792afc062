/*
 * Models a booked appointment stored in MongoDB, with patient details, a two-level status and an
 * embedded change history, plus helpers that turn statuses and priority numbers into display
 * labels. AppointmentStatus and AppointmentSubStatus are kept separately, and each has its own
 * label method. Unmatched values get an empty string.
 */
using System;
using System.Collections.Generic;
using DoctorServer.Models.Utility;

using MongoDB.Bson;

namespace DoctorServer.Models
{
	public class MedicalAppointment : MongoObject
	{
		public ObjectId UserId { get; set; }
		public ObjectId GroupId { get; set; }
		public ObjectId? VisitId { get; set; }
		/// <summary>
		/// The day and the hour and minute are separate nullable fields, so a date can be stored
		/// without a time of day.
		/// </summary>
		public DateTime? DateAppointment { get; set; }
		public int? HourAppointment { get; set; }
		public int? MinuteAppointment { get; set; }
		public string FullName { get; set; }
		public string FullNameTV { get; set; }
		public DateTime? DOB { get; set; }
		public string DOBString { get; set; }
		public int? Gender { get; set; }
		public string PhoneNo { get; set; }
		public ObjectId? PatientId { get; set; }
		public string PatientCode { get; set; }
		public string Request { get; set; }
		public string Note { get; set; }
		public AppointmentStatus Status { get; set; }
		public AppointmentSubStatus SubStatus { get; set; }
		public ObjectId LastModified { get; set; }
		public ObjectId ProcessingUser { get; set; }
		public int Priority { get; set; }
		public string Address { get; set; }
		public string SoBHYT { get; set; }
		/// <summary>
		/// The change history sits inside the appointment document as AppointmentLog entries, each
		/// a MongoObject with its own Id and creation time.
		/// </summary>
		public List<AppointmentLog> Logs { get; set; }
		public List<ObjectId> ListSubClinicalOrderIds { get; set; }
	}

	public class AppointmentLog : MongoObject
	{
		public ObjectId ReferId { get; set; }
		public string ModifiedBy { get; set; }
		public string Content { get; set; }
	}

	public static class AppointmentStatusExtensions
	{
		/// <summary>
		/// Enums already have an instance ToString(), which C# prefers over an extension, so
		/// item.ToString() never reaches this method; call
		/// AppointmentStatusExtensions.ToString(item) explicitly to get the label.
		/// </summary>
		public static string ToString(this AppointmentStatus item)
		{
			switch (item)
			{
				case AppointmentStatus.NA:
					return "Không rõ";
				case AppointmentStatus.Pending:
					return "Chờ xác minh";
				case AppointmentStatus.Booked:
					return "Đã xác nhận";
				case AppointmentStatus.Arrived:
					return "BN đã đến";
				case AppointmentStatus.Fulfilled:
					return "Đã tạo ca khám";
				case AppointmentStatus.Cancelled:
					return "BN hủy lịch hẹn";
				case AppointmentStatus.NoShow:
					return "BN không đến";
				default:
					return "";
			}
		}

		/// <summary>
		/// The distinct name avoids that clash, so item.SubToString() binds as an ordinary
		/// extension call.
		/// </summary>
		public static string SubToString(this AppointmentSubStatus item)
		{
			switch (item)
			{
				case AppointmentSubStatus.UnProcessed:
					return "Chưa xử lý";
				case AppointmentSubStatus.Processing:
					return "Đang xử lý";
				case AppointmentSubStatus.CantCall:
					return "KH tắt máy";
				case AppointmentSubStatus.Called:
					return "Đổ chuông chưa nghe máy";
				case AppointmentSubStatus.Busy:
					return "KH báo đang bận";
				case AppointmentSubStatus.WaitStaffCheck:
					return "Chờ nhân viên kiểm tra thông tin";
				case AppointmentSubStatus.WaitCustomerCheck:
					return "Chờ KH kiểm tra thông tin";
				default:
					return "";
			}
		}

		/// <summary>
		/// The cast to int does nothing, since item is already an int.
		/// </summary>
		public static string ToLabelStringPriority(this int item)
		{
			// Extends every int, not only priorities: 1, 2 and 3 get labels, and any other value,
			// such as 0 or 4, yields an empty string.
			switch ((int)item)
			{
				case 1:
					return "Vip";
				case 2:
					return "Ưu tiên";
				case 3:
					return "Bình thường";
				default:
					return "";
			}
		}
	}
}
