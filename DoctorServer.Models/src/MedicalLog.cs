/*
 * Defines the audit record for actions on groups, visits and patients, a record of when
 * configuration data last changed, and three text tables that turn a LogAction into a short label,
 * a log sentence or a notification sentence. Each table is a separate switch over LogAction with
 * an empty-string fallback, so an action missing from one table can still have text in the others.
 * getDescription reads a member's DescriptionAttribute by reflection for LogEnum values.
 */
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using System.ComponentModel;

namespace DoctorServer.Models
{
	/// <summary>
	/// One audit entry; the Id fields are non-nullable ObjectIds, so any that do not apply to an
	/// action hold the default empty id rather than null.
	/// </summary>
	public class MedicalLog : MongoObject
	{
		public ObjectId GroupId { get; set; }
		public ObjectId VisitId { get; set; }
		public ObjectId InviteId { get; set; }
		public ObjectId PatientId { get; set; }
		public ObjectId ActorId { get; set; }
		/// <summary>
		/// Typed as object so one field can carry the before and after state of any kind of change,
		/// whether a string, a number or a sub-document.
		/// </summary>
		public object OldValue { get; set; }
		public object NewValue { get; set; }
		public ObjectId ObjectId { get; set; }
		public List<ObjectId> ObjectIds { get; set; }
		public object ObjectName { get; set; }
		public LogAction Action { get; set; }
		public string DisplayLog { get; set; }
		public LogModule Module { get; set; }

		/// <summary>
		/// DateCreated has no initializer, so it is DateTime.MinValue until set, unlike the
		/// inherited CreatedDate, which takes the construction time. Kind Local makes the driver
		/// convert the stored UTC value to local time on read.
		/// </summary>
		[BsonDateTimeOptions(Kind = DateTimeKind.Local)]
		public DateTime DateCreated { get; set; }
	}

	/// <summary>
	/// Holds only two change timestamps, each read back as local time and each DateTime.MinValue
	/// until assigned.
	/// </summary>
	public class DataChangedLog : MongoObject
	{
		/// <summary>
		/// Lưu ngày giờ config-disease thay đổi
		/// </summary>
		[BsonDateTimeOptions(Kind = DateTimeKind.Local)]
		public DateTime DiseaseCDate { get; set; }
		/// <summary>
		/// Lưu ngày giờ config-measurment thay đổi
		/// </summary>
		[BsonDateTimeOptions(Kind = DateTimeKind.Local)]
		public DateTime MeasureCDate { get; set; }
	}

	/// <summary>
	/// Adding a LogAction means adding a case to each of the three switches below; otherwise that
	/// table returns an empty string for it without any error.
	/// </summary>
	public static class LogsExtension
	{
		/// <summary>
		/// InviteAccept has no case here and gets an empty label; the public and private note
		/// actions share the same label text, so the label alone cannot tell them apart.
		/// </summary>
		public static string ToLabelString(this LogAction Action)
		{
			switch (Action)
			{
				case LogAction.CreateGroup:
					return "Thêm nhóm";
				case LogAction.EditGroup:
					return "Sửa nhóm";
				case LogAction.AddMember:
					return "Thêm thành viên vào nhóm";
				case LogAction.InviteByEmail:
					return "Mời bác sĩ qua email";
				case LogAction.InviteByNotifi:
					return "Mời bác sĩ qua notifi";
				case LogAction.InviteDeny:
					return "Bác sĩ hủy lời mời";
				case LogAction.RemoveMember:
					return "Xóa thành viên khỏi nhóm";
				case LogAction.AssignGroupAdmin:
					return "Chỉ định làm quản trị viên";
				case LogAction.ChangeOwner:
					return "Chuyển quyền owner";
				case LogAction.AddPatient2Group:
					return "Thêm người bệnh";
				case LogAction.RemovePatient:
					return "Xóa người bệnh";
				case LogAction.EditPatient:
					return "Sửa thông tin người bệnh";
				case LogAction.AddVisit:
					return "Thêm ca khám";
				case LogAction.AddNotePublic:
					return "Thêm ghi chú";
				case LogAction.EditNotePublic:
					return "Sửa ghi chú";
				case LogAction.AddNotePrivate:
					return "Thêm ghi chú";
				case LogAction.EditNotePrivate:
					return "Sửa ghi chú";
				case LogAction.AddTestResult:
					return "Thêm chỉ số xét nghiệm";
				case LogAction.DeleteTestResult:
					return "Xóa chỉ số xét nghiệm";
				case LogAction.EditTestResult:
					return "Chỉnh sửa chỉ số xét nghiệm";
				case LogAction.AddVisitDisease:
					return "Thêm bệnh chuẩn đoán";
				case LogAction.DeleteVisitDisease:
					return "Xóa bệnh chuẩn đoán";
				case LogAction.AddTreatment:
					return "Thêm chỉ định điều trị";
				case LogAction.EditTreatment:
					return "Sửa chỉ định điều trị";

				default:
					return "";
			}
		}

		/// <summary>
		/// Returns a composite format string whose placeholder count depends on the action, from
		/// {0} and {1} for CreateGroup up to {0} through {5} for EditTestResult. Filling it with
		/// string.Format needs at least that many arguments, in the order the sentence uses them,
		/// or a FormatException is thrown; the empty default formats to an empty string.
		/// </summary>
		public static string GetTemplateLog(this LogAction Action)
		{
			switch (Action)
			{
				case LogAction.CreateGroup:
					return "Bác sĩ {0} đã thêm nhóm {1}";
				case LogAction.EditGroup:
					return "Bác sĩ {0} đã chỉnh sửa tên nhóm {1} thành {2}";
				case LogAction.AddMember:
					return "Bác sĩ {0} đã thêm bác sĩ {1} vào nhóm {2}";
				case LogAction.InviteByEmail:
					return "Bác sĩ {0} đã mời bác sĩ email: {1} vào nhóm {2}";
				case LogAction.InviteByNotifi:
					return "Bác sĩ {0} đã mời bạn vào nhóm {1}";
				// InviteAccept has a case only in this table, not in the label or notification
				// tables.
				case LogAction.InviteAccept:
					return "Bác sĩ {0} đã chấp nhận lời mời tham gia nhóm {1} từ bác sĩ {2}";
				case LogAction.InviteDeny:
					return "Bác sĩ {0} đã từ chối lời mời tham gia nhóm {1} từ bác sĩ {2}";
				case LogAction.RemoveMember:
					return "Bác sĩ {0} đã xóa bác sĩ {1} ra khỏi nhóm {2}";
				case LogAction.AssignGroupAdmin:
					return "Bác sĩ {0} đã chỉ định bác sĩ {1} làm quản trị viên nhóm {2}";
				case LogAction.ChangeOwner:
					return "Bác sĩ {0} đã chuyển quyền làm chủ cho bác sĩ {1} tại nhóm {2}";
				case LogAction.AddPatient2Group:
					return "Bác sĩ {0} đã thêm người bệnh {1} vào nhóm {2}";
				case LogAction.RemovePatient:
					return "Bác sĩ {0} đã xóa người bệnh {1} tại nhóm {2}";
				case LogAction.EditPatient:
					// Five arguments, going by the sentence: actor, the edited item, patient, old
					// value, new value.
					return "Bác sĩ {0} đã sửa  {1} của người bệnh {2} từ {3} thành {4}";
				case LogAction.AddVisit:
					return "Bác sĩ {0} đã thêm ca khám cho người bệnh {1}, {2}";
				case LogAction.AddNotePublic:
					return "Bác sĩ {0} đã thêm ghi chú {1} cho người bệnh {2} tại ca khám ngày {3}";
				case LogAction.EditNotePublic:
					return "Bác sĩ {0} đã sửa ghi chú {1} cho người bệnh {2} tại ca khám ngày {3}";
				case LogAction.AddNotePrivate:
					return "Bác sĩ {0} đã thêm ghi chú riêng tư cho người bệnh {1} tại ca khám ngày {2}";
				case LogAction.EditNotePrivate:
					return "Bác sĩ {0} đã sửa ghi chú riêng tư cho người bệnh {1} tại ca khám ngày {2}";
				case LogAction.AddTestResult:
					return "Bác sĩ {0} đã thêm chỉ số xét nghiệm cho người bệnh {1} tại ca khám ngày {2}";
				case LogAction.DeleteTestResult:
					return "Bác sĩ {0} đã xóa chỉ số xét nghiệm cho người bệnh {1} tại ca khám ngày {2}";
				case LogAction.EditTestResult:
					// Six arguments: actor, test item, old value, new value, patient, visit date.
					return "Bác sĩ {0} đã chỉnh sửa chỉ số xét nghiệm {1} từ {2} thành {3} cho người bệnh {4} tại ca khám ngày {5}";
				case LogAction.AddVisitDisease:
					return "Bác sĩ {0} đã chuẩn đoán người bệnh {1} bệnh {2} tại ca khám ngày {3}";
				case LogAction.DeleteVisitDisease:
					return "Bác sĩ {0} đã xóa chuẩn đoán {1} của người bệnh {2} tại ca khám ngày {3}";
				case LogAction.AddTreatment:
					return "Bác sĩ {0} đã thêm chỉ định điều trị cho người bệnh {1} tại ca khám ngày {2}";
				case LogAction.EditTreatment:
					return "Bác sĩ {0} đã sửa chỉ định điều trị cho người bệnh {1} tại ca khám ngày {2}";
				default:
					return "";
			}
		}

		/// <summary>
		/// Holds the same text as GetTemplateLog for every action both handle, but as a separate
		/// copy, so editing one table does not change the other. InviteByNotifi, InviteAccept and
		/// InviteDeny have no case here and return an empty string.
		/// </summary>
		public static string GetTemplateNotification(this LogAction Action)
		{
			switch (Action)
			{
				case LogAction.CreateGroup:
					return "Bác sĩ {0} đã thêm nhóm {1}";
				case LogAction.EditGroup:
					return "Bác sĩ {0} đã chỉnh sửa tên nhóm {1} thành {2}";
				case LogAction.AddMember:
					return "Bác sĩ {0} đã thêm bác sĩ {1} vào nhóm {2}";
				case LogAction.InviteByEmail:
					return "Bác sĩ {0} đã mời bác sĩ email: {1} vào nhóm {2}";
				case LogAction.RemoveMember:
					return "Bác sĩ {0} đã xóa bác sĩ {1} ra khỏi nhóm {2}";
				case LogAction.AssignGroupAdmin:
					return "Bác sĩ {0} đã chỉ định bác sĩ {1} làm quản trị viên nhóm {2}";
				case LogAction.ChangeOwner:
					return "Bác sĩ {0} đã chuyển quyền làm chủ cho bác sĩ {1} tại nhóm {2}";
				case LogAction.AddPatient2Group:
					return "Bác sĩ {0} đã thêm người bệnh {1} vào nhóm {2}";
				case LogAction.RemovePatient:
					return "Bác sĩ {0} đã xóa người bệnh {1} tại nhóm {2}";
				case LogAction.EditPatient:
					return "Bác sĩ {0} đã sửa  {1} của người bệnh {2} từ {3} thành {4}";
				case LogAction.AddVisit:
					return "Bác sĩ {0} đã thêm ca khám cho người bệnh {1}, {2}";
				case LogAction.AddNotePublic:
					return "Bác sĩ {0} đã thêm ghi chú {1} cho người bệnh {2} tại ca khám ngày {3}";
				case LogAction.EditNotePublic:
					return "Bác sĩ {0} đã sửa ghi chú {1} cho người bệnh {2} tại ca khám ngày {3}";
				case LogAction.AddNotePrivate:
					return "Bác sĩ {0} đã thêm ghi chú riêng tư cho người bệnh {1} tại ca khám ngày {2}";
				case LogAction.EditNotePrivate:
					return "Bác sĩ {0} đã sửa ghi chú riêng tư cho người bệnh {1} tại ca khám ngày {2}";
				case LogAction.AddTestResult:
					return "Bác sĩ {0} đã thêm chỉ số xét nghiệm cho người bệnh {1} tại ca khám ngày {2}";
				case LogAction.DeleteTestResult:
					return "Bác sĩ {0} đã xóa chỉ số xét nghiệm cho người bệnh {1} tại ca khám ngày {2}";
				case LogAction.EditTestResult:
					return "Bác sĩ {0} đã chỉnh sửa chỉ số xét nghiệm {1} từ {2} thành {3} cho người bệnh {4} tại ca khám ngày {5}";
				case LogAction.AddVisitDisease:
					return "Bác sĩ {0} đã chuẩn đoán người bệnh {1} bệnh {2} tại ca khám ngày {3}";
				case LogAction.DeleteVisitDisease:
					return "Bác sĩ {0} đã xóa chuẩn đoán {1} của người bệnh {2} tại ca khám ngày {3}";
				case LogAction.AddTreatment:
					return "Bác sĩ {0} đã thêm chỉ định điều trị cho người bệnh {1} tại ca khám ngày {2}";
				case LogAction.EditTreatment:
					return "Bác sĩ {0} đã sửa chỉ định điều trị cho người bệnh {1} tại ca khám ngày {2}";
				default:
					return "";
			}
		}
	}

	public static class extensionClass
	{
		/// <summary>
		/// Returns the DescriptionAttribute text of the member that e names, or an empty string at
		/// any of three misses: no member with that value, no field for the name, or no attribute
		/// on it.
		/// </summary>
		public static string getDescription(this LogEnum e)
		{
			var type = e.GetType();
			// Enum.GetName returns null for a value that matches no declared member, for example a
			// number cast to LogEnum.
			var name = Enum.GetName(type, e);
			if (name == null)
				return "";

			// Enum members are public static fields, so the member name finds the FieldInfo that
			// carries its attributes.
			var fi = type.GetField(name);
			if (fi == null)
				return "";

			// The as cast leaves null when the member has no DescriptionAttribute.
			var attribute = Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute)) as DescriptionAttribute;

			return (attribute == null) ? "" : attribute.Description;
		}
	}
}
