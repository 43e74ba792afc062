/*
 * Records one action taken in the doctor groups system: the group, case, visit, invite and patient
 * it touched, who acted and who is notified, old and new values, plus log text, an image path and
 * read flags. NotifExtension maps a DoctorNotifAction to what the display needs: a Vietnamese
 * label, an image folder name, a Font Awesome icon class, a Bootstrap label colour class and a
 * composite format template. Each extension method is an independent switch, so an action missing
 * from one switch falls to that method's default even when other methods list it.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
    public class DoctorNotification : MongoObject
    {
        public ObjectId GroupId { get; set; }
        public ObjectId CaseId { get; set; }
        public ObjectId VisitId { get; set; }
        public ObjectId InviteId { get; set; }
        public ObjectId PatientId { get; set; }

        /// <summary>
        /// ActorId and ToUserId are plain ObjectIds, not nullable, so an unset one holds
        /// ObjectId.Empty.
        /// </summary>
        public ObjectId ActorId { get; set; }

        public ObjectId ToUserId { get; set; }
        /// <summary>
        /// Typed object, so any value can be stored here; readers must check the runtime type
        /// before using it.
        /// </summary>
        public Object OldValue { get; set; }
        public Object NewValue { get; set; }

        /// <summary>
        /// Object được action
        /// </summary>
        public ObjectId ObjectId { get; set; }

        /// <summary>
        /// Holds several targets alongside the single ObjectId above; nothing in this class keeps
        /// the two in step.
        /// </summary>
        public List<ObjectId> ObjectIds { get; set; }

        public Object ObjectName { get; set; }
        /// <summary>
        /// Hành động
        /// </summary>

        public DoctorNotifAction Action { get; set; }
        /// <summary>
        /// 0 - Không tồn tại     1- Tồn tại
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// DisplayLog and ImageLog are plain strings filled in by callers; nothing in this class
        /// derives them from Action.
        /// </summary>
        public string DisplayLog { get; set; }
        public string ImageLog { get; set; }
        public LogModule Module { get; set; }

        /// <summary>
        /// Received and Viewed both start false on each new instance; ViewedDate has no default of
        /// its own, so it holds DateTime.MinValue until set.
        /// </summary>
        public bool Received { get; set; } = false;

        public bool Viewed { get; set; } = false;

        /// <summary>
        /// With Kind set to Local, the MongoDB driver converts the stored UTC time to local time
        /// when it reads ViewedDate back.
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime ViewedDate { get; set; }
    }
    public static class NotifExtension
    {
        /// <summary>
        /// Returns a Vietnamese display label for each listed action. InviteDeny, InviteAccept,
        /// LeaveGroup, JoinGroup, CloseGroupDone and KichGroup are not listed, so they return an
        /// empty string, as does any other unlisted value.
        /// </summary>
        public static string ToLabelString(this DoctorNotifAction Action)
        {
            switch (Action)
            {
                case DoctorNotifAction.CloseGroup: return "Đóng nhóm";
                case DoctorNotifAction.ParentGroupClose: return "Đóng nhóm cha";
                case DoctorNotifAction.CreateGroup: return "Thêm nhóm";
                case DoctorNotifAction.EditGroup: return "Sửa nhóm";
                case DoctorNotifAction.AddMember: return "Thêm thành viên vào nhóm";
                case DoctorNotifAction.InviteByEmail: return "Mời bác sĩ qua email";
                case DoctorNotifAction.InviteByNotifi: return "Mời bác sĩ qua notifi";
                case DoctorNotifAction.RemoveMember: return "Xóa thành viên khỏi nhóm";
                case DoctorNotifAction.AssignGroupAdmin: return "Chỉ định làm quản trị viên";
                case DoctorNotifAction.ChangeOwner: return "Chuyển quyền owner";
                case DoctorNotifAction.AddPatient2Group: return "Thêm người bệnh";
                case DoctorNotifAction.RemovePatient: return "Xóa người bệnh";
                case DoctorNotifAction.EditPatient: return "Sửa thông tin người bệnh";
                case DoctorNotifAction.AddVisit: return "Thêm ca khám";
                // Public and private notes share labels, so AddNotePublic and AddNotePrivate show
                // identical text, as do the two edit cases; only the templates tell them apart.
                case DoctorNotifAction.AddNotePublic: return "Thêm ghi chú";
                case DoctorNotifAction.EditNotePublic: return "Sửa ghi chú";
                case DoctorNotifAction.AddNotePrivate: return "Thêm ghi chú";
                case DoctorNotifAction.EditNotePrivate: return "Sửa ghi chú";
                case DoctorNotifAction.AddTestResult: return "Thêm chỉ số xét nghiệm";
                case DoctorNotifAction.DeleteTestResult: return "Xóa chỉ số xét nghiệm";
                case DoctorNotifAction.EditTestResult: return "Chỉnh sửa chỉ số xét nghiệm";
                case DoctorNotifAction.AddVisitDisease: return "Thêm bệnh chuẩn đoán";
                case DoctorNotifAction.DeleteVisitDisease: return "Xóa bệnh chuẩn đoán";
                case DoctorNotifAction.AddTreatment: return "Thêm chỉ định điều trị";
                case DoctorNotifAction.EditTreatment: return "Sửa chỉ định điều trị";
                default: return "";
            }
        }

        /// <summary>
        /// Returns "GroupImg" for the seven group-level actions listed here and "Avatar" for every
        /// other value, including AssignGroupAdmin, the invite, join and leave actions, and
        /// CloseGroupDone.
        /// </summary>
        public static string ToPathImageLog(this DoctorNotifAction Action)
        {
            switch (Action)
            {
                case DoctorNotifAction.CloseGroup:
                case DoctorNotifAction.ParentGroupClose:
                case DoctorNotifAction.CreateGroup:
                case DoctorNotifAction.EditGroup:
                case DoctorNotifAction.AddMember:
                case DoctorNotifAction.RemoveMember:
                case DoctorNotifAction.ChangeOwner:
                    return "GroupImg";
                default:
                    return "Avatar";
            }

        }

        /// <summary>
        /// Picks an icon class by kind of action. Adds give "fa-plus", edits "fa-edit", removals
        /// and deletions "fa-times", and AssignGroupAdmin "fa-user". The invites, plus ChangeOwner,
        /// LeaveGroup, JoinGroup and KichGroup, give "fa-send".
        /// </summary>
        public static string ToFontClass(this DoctorNotifAction Action)
        {
            switch (Action)
            {
                case DoctorNotifAction.CreateGroup:
                case DoctorNotifAction.AddMember:
                case DoctorNotifAction.AddPatient2Group:
                case DoctorNotifAction.AddVisit:
                case DoctorNotifAction.AddNotePublic:
                case DoctorNotifAction.AddNotePrivate:
                case DoctorNotifAction.AddTestResult:
                case DoctorNotifAction.AddVisitDisease:
                case DoctorNotifAction.AddTreatment:
                    return "fa-plus";
                case DoctorNotifAction.EditGroup:
                case DoctorNotifAction.EditPatient:
                case DoctorNotifAction.EditNotePublic:
                case DoctorNotifAction.EditNotePrivate:
                case DoctorNotifAction.EditTestResult:
                case DoctorNotifAction.EditTreatment:
                    return "fa-edit";
                case DoctorNotifAction.InviteByEmail:
                case DoctorNotifAction.InviteByNotifi:
                case DoctorNotifAction.InviteDeny:
                case DoctorNotifAction.InviteAccept:
                    return "fa-send";
                case DoctorNotifAction.RemoveMember:
                case DoctorNotifAction.RemovePatient:
                case DoctorNotifAction.DeleteTestResult:
                case DoctorNotifAction.DeleteVisitDisease:
                    return "fa-times";
                case DoctorNotifAction.AssignGroupAdmin:
                    return "fa-user";
                case DoctorNotifAction.ChangeOwner:
                case DoctorNotifAction.LeaveGroup:
                case DoctorNotifAction.JoinGroup:
                case DoctorNotifAction.KichGroup:
                    return "fa-send";


                // Unlisted values, including CloseGroup, ParentGroupClose and CloseGroupDone, get
                // "fa fa-cog", which includes the base "fa" class; the other branches return a
                // single icon class.
                default: return "fa fa-cog";

            }
        }
        /// <summary>
        /// Colours follow the same grouping as ToFontClass for adds, edits and invites. LeaveGroup,
        /// JoinGroup and KichGroup, however, go with the removals under "label-danger" rather than
        /// with the invites.
        /// </summary>
        public static string ToColorClass(this DoctorNotifAction Action)
        {
            switch (Action)
            {
                case DoctorNotifAction.CreateGroup:
                case DoctorNotifAction.AddMember:
                case DoctorNotifAction.AddPatient2Group:
                case DoctorNotifAction.AddVisit:
                case DoctorNotifAction.AddNotePublic:
                case DoctorNotifAction.AddNotePrivate:
                case DoctorNotifAction.AddTestResult:
                case DoctorNotifAction.AddVisitDisease:
                case DoctorNotifAction.AddTreatment:
                    return "label-warning";
                case DoctorNotifAction.EditGroup:
                case DoctorNotifAction.EditPatient:
                case DoctorNotifAction.EditNotePublic:
                case DoctorNotifAction.EditNotePrivate:
                case DoctorNotifAction.EditTestResult:
                case DoctorNotifAction.EditTreatment:
                    return "label-success";
                case DoctorNotifAction.InviteByEmail:
                case DoctorNotifAction.InviteByNotifi:
                case DoctorNotifAction.InviteDeny:
                case DoctorNotifAction.InviteAccept:
                    return "label-info";
                case DoctorNotifAction.RemoveMember:
                case DoctorNotifAction.LeaveGroup:
                case DoctorNotifAction.JoinGroup:
                case DoctorNotifAction.KichGroup:
                case DoctorNotifAction.RemovePatient:
                case DoctorNotifAction.DeleteTestResult:
                case DoctorNotifAction.DeleteVisitDisease:
                    return "label-danger";
                // AssignGroupAdmin, ChangeOwner and every unlisted action get "label-info", the
                // same as the invite cases, so CloseGroup, for example, is shown in the info
                // colour.
                case DoctorNotifAction.AssignGroupAdmin:
                    return "label-info";
                case DoctorNotifAction.ChangeOwner:
                    return "label-info";
                default: return "label-info";

            }
        }
        /// <summary>
        /// Returns a composite format string whose placeholders callers fill with string.Format.
        /// The caller must pass at least as many arguments as the highest placeholder index plus
        /// one, or string.Format throws FormatException; extra arguments are ignored.
        /// </summary>
        public static string GetTemplateNotification(this DoctorNotifAction Action)
        {
            switch (Action)
            {
                case DoctorNotifAction.CreateGroup: return "Bác sĩ {0} đã thêm nhóm {1}";
                // Needs three arguments: the actor, the old group name and the new group name, in
                // that order; ("A", "G1", "G2") fills {0}, {1} and {2}.
                case DoctorNotifAction.EditGroup: return "Bác sĩ {0} đã chỉnh sửa tên nhóm {1} thành {2}";
                case DoctorNotifAction.AddMember: return "Bác sĩ {0} đã thêm bác sĩ {1} vào nhóm {2}";
                case DoctorNotifAction.InviteByEmail: return "Bác sĩ {0} đã mời bác sĩ email: {1} vào nhóm {2}";
                case DoctorNotifAction.InviteByNotifi: return "Bác sĩ {0} đã mời bạn tham gia nhóm {1}";
                case DoctorNotifAction.InviteDeny: return "Bác sĩ {0} đã từ chối tham gia nhóm {1}";
                case DoctorNotifAction.InviteAccept: return "Bác sĩ {0} đã chấp nhận tham gia nhóm {1}";
                // LeaveGroup, JoinGroup and KichGroup put group names in both placeholders, not a
                // doctor name in {0}.
                case DoctorNotifAction.LeaveGroup: return "Nhóm {0} đã rời khỏi nhóm {1}";
                case DoctorNotifAction.JoinGroup: return "Nhóm {0} đã gia nhập nhóm {1}";
                // ParentGroupClose, CloseGroupDone and CloseGroup each take a single group name in
                // {0}.
                case DoctorNotifAction.ParentGroupClose: return "Nhóm cha {0} sẽ đóng trong 24h tới";
                case DoctorNotifAction.CloseGroupDone: return "Nhóm {0} đã được đóng";
                case DoctorNotifAction.KichGroup: return "Nhóm {0} đã kích nhóm {1}";
                case DoctorNotifAction.CloseGroup: return "Nhóm {0} sẽ được đóng trong 1 ngày tới";
                case DoctorNotifAction.RemoveMember: return "Bác sĩ {0} đã xóa bác sĩ {1} ra khỏi nhóm {2}";
                case DoctorNotifAction.AssignGroupAdmin: return "Bác sĩ {0} đã chỉ định bác sĩ {1} làm quản trị viên nhóm {2}";
                case DoctorNotifAction.ChangeOwner: return "Bác sĩ {0} đã chuyển quyền làm chủ cho bác sĩ {1} tại nhóm {2}";
                case DoctorNotifAction.AddPatient2Group: return "Bác sĩ {0} đã thêm người bệnh {1} vào nhóm {2}";
                case DoctorNotifAction.RemovePatient: return "Bác sĩ {0} đã xóa người bệnh {1} tại nhóm {2}";
                // Needs five arguments: the actor, the edited field, the patient, the old value
                // and the new value.
                case DoctorNotifAction.EditPatient: return "Bác sĩ {0} đã sửa  {1} của người bệnh {2} từ {3} thành {4}";
                case DoctorNotifAction.AddVisit: return "Bác sĩ {0} đã thêm ca khám cho người bệnh {1}, {2}";
                case DoctorNotifAction.AddNotePublic: return "Bác sĩ {0} đã thêm ghi chú {1} cho người bệnh {2} tại ca khám ngày {3}";
                case DoctorNotifAction.EditNotePublic: return "Bác sĩ {0} đã sửa ghi chú {1} cho người bệnh {2} tại ca khám ngày {3}";
                case DoctorNotifAction.AddNotePrivate: return "Bác sĩ {0} đã thêm ghi chú riêng tư cho người bệnh {1} tại ca khám ngày {2}";
                case DoctorNotifAction.EditNotePrivate: return "Bác sĩ {0} đã sửa ghi chú riêng tư cho người bệnh {1} tại ca khám ngày {2}";
                case DoctorNotifAction.AddTestResult: return "Bác sĩ {0} đã thêm chỉ số xét nghiệm cho người bệnh {1} tại ca khám ngày {2}";
                case DoctorNotifAction.DeleteTestResult: return "Bác sĩ {0} đã xóa chỉ số xét nghiệm cho người bệnh {1} tại ca khám ngày {2}";
                // The widest template, using {0} to {5}, so it needs six arguments: the actor, the
                // test, the old value, the new value, the patient and the visit date.
                case DoctorNotifAction.EditTestResult: return "Bác sĩ {0} đã chỉnh sửa chỉ số xét nghiệm {1} từ {2} thành {3} cho người bệnh {4} tại ca khám ngày {5}";
                case DoctorNotifAction.AddVisitDisease: return "Bác sĩ {0} đã chuẩn đoán người bệnh {1} bệnh {2} tại ca khám ngày {3}";
                case DoctorNotifAction.DeleteVisitDisease: return "Bác sĩ {0} đã xóa chuẩn đoán {1} của người bệnh {2} tại ca khám ngày {3}";
                case DoctorNotifAction.AddTreatment: return "Bác sĩ {0} đã thêm chỉ định điều trị cho người bệnh {1} tại ca khám ngày {2}";
                case DoctorNotifAction.EditTreatment: return "Bác sĩ {0} đã sửa chỉ định điều trị cho người bệnh {1} tại ca khám ngày {2}";
                // Unlisted actions get an empty template, so formatting them yields no text
                // whatever arguments are passed.
                default: return "";
            }
        }
    }
}
