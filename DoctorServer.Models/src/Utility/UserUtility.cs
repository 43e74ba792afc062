/*
 * Turns enum values into display labels. Each ToLabelString extension switches on one enum and
 * returns a fixed string: Vietnamese for user type, sex and visit status, and English for
 * observation category, data type and visit priority. Any value without a case, such as an integer
 * cast to the enum, falls to the default branch and returns an empty string instead of throwing.
 * An empty label therefore means the value had no case. UserUtility itself has only an empty
 * constructor.
 */
using System;

namespace DoctorServer.Models.Utility
{
    public class UserUtility
    {
        public UserUtility()
        {
        }
    }

    public static class UsersExtension
    {
        /// <summary>
        /// The C# compiler picks the overload by the static type of the receiver. A UserType member
        /// added without a case here gets an empty label, because a switch statement has no
        /// exhaustiveness check.
        /// </summary>
        public static string ToLabelString(this UserType cat)
        {
            switch (cat)
            {
                case UserType.Patient:
                    return "Người bệnh";
                case UserType.Doctor:
                    return "Bác sỹ";
                case UserType.Admin:
                    return "Quản trị";
                case UserType.SystemAdmin:
                    return "Quản trị hệ thống";
                // Catches values outside the listed members, for example (UserType)99, and returns
                // "" instead of throwing.
                default:
                    return "";
            }
        }

        public static string ToLabelString(this Sex sex)
        {
            switch (sex)
            {
                case Sex.Female:
                    return "Nữ";
                case Sex.Male:
                    return "Nam";
                // Undefined is a real member with its own label. It is separate from the empty
                // string that the default branch gives to values outside the enum.
                case Sex.Undefined:
                    return "Không xác định";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Visit.Status holds this enum, and this method gives it a text form. A status outside the
        /// five cases gives "".
        /// </summary>
        public static string ToLabelString(this VisitStatus status)
        {
            switch (status)
            {
                case VisitStatus.Planned:
                    return "Đã lên lịch";
                case VisitStatus.Arrived:
                    return "Đã đến";
                case VisitStatus.InProgress:
                    return "Đang khám";
                case VisitStatus.Finished:
                    return "Đã kết thúc";
                case VisitStatus.Cancelled:
                    return "Đã hủy";
                default:
                    return "";
            }
        }

        /// <summary>
        /// The labels differ from the member names. Lowercase members get title-cased text, for
        /// example vital_signs gives "Vital Signs".
        /// </summary>
        public static string ToLabelString(this ObservationCategory cat)
        {
            switch (cat)
            {
                case ObservationCategory.Laboratory:
                    return "Laboratory";
                case ObservationCategory.vital_signs:
                    return "Vital Signs";
                case ObservationCategory.procedure:
                    return "Procedure";
                case ObservationCategory.imaging:
                    return "Imaging";
                case ObservationCategory.measure:
                    return "Measure";
                case ObservationCategory.custom:
                    return "Custom";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Most labels equal the member name. SingleChoice and MultipleChoice gain a space, and
        /// PositiveNegative gives "Positive/Negative", while MoreLess stays unspaced.
        /// </summary>
        public static string ToLabelString(this DataType cat)
        {
            switch (cat)
            {
                case DataType.Boolean:
                    return "Boolean";
                case DataType.DateTime:
                    return "DateTime";
                case DataType.Number:
                    return "Number";
                case DataType.String:
                    return "String";
                case DataType.SingleChoice:
                    return "Single Choice";
                case DataType.MultipleChoice:
                    return "Multiple Choice";
                case DataType.Range:
                    return "Range";
                case DataType.MoreLess:
                    return "MoreLess";
                case DataType.Date:
                    return "Date";
                case DataType.Time:
                    return "Time";
                case DataType.PositiveNegative:
                    return "Positive/Negative";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Capitalises the lowercase member names, for example asap gives "Asap". Visit.Priority is
        /// nullable, so a caller holding null must check HasValue before calling this.
        /// </summary>
        public static string ToLabelString(this VisitPriority priority)
        {
            switch (priority)
            {
                case VisitPriority.routine:
                    return "Routine";
                case VisitPriority.urgent:
                    return "Urgent";
                case VisitPriority.asap:
                    return "Asap";
                case VisitPriority.stat:
                    return "Stat";
                default:
                    return "";
            }
        }
    }
}
