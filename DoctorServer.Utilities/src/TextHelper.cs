/*
 * Turns moments in time and account statuses into short display strings. GetPrettyDate says how
 * long ago a past moment was, measured against the local clock at the time of the call, and
 * returns null for anything in the future or 31 or more days back. GetRemainPrettyDate says how
 * long remains until a moment, using Vietnamese text. Both sort a truncated whole-day count and a
 * whole-second count into ranges.
 */
using System;
using DoctorServer.Models.Utility;

namespace DoctorServer.Utilities
{
    public static class TextHelper
    {
        public static string GetPrettyDate(DateTime d)
        {
            var diff = DateTime.Now.Subtract(d);
            // Casting truncates toward zero, so 47 hours gives 1 day, and a moment less than a day
            // ahead gives 0 days with negative seconds, which returns "just now".
            var days = (int)diff.TotalDays;
            var seconds = (int)diff.TotalSeconds;
 
            // 1.
            if (days < 0 || days >= 31) return null;
 
            // 2.
            if (days == 0)
            {
                if (seconds < 60) return "just now";
                if (seconds < 120) return "1 minute ago";
                // For example, 2700 seconds floors to 45, giving "45 minutes ago".
                if (seconds < 3600) return string.Format("{0} minutes ago", 
                    Math.Floor((double)seconds / 60));
                if (seconds < 7200) return "1 hour ago";
                if (seconds < 86400) return string.Format("{0} hours ago", 
                    Math.Floor((double)seconds / 3600));
            }
 
            // 3.
            if (days == 1) return "yesterday";
            if (days < 7) return string.Format("{0} days ago", days);
            // Weeks round up: 8 days gives 2 weeks, while exactly 7 days gives 1.
            if (days < 31) return string.Format("{0} weeks ago", 
                Math.Ceiling((double)days / 7));
 
            // 4.
            return null;
        }
        
        public static string GetRemainPrettyDate(DateTime? d)
        {
            if (!d.HasValue) return string.Empty;
            // The span is the target minus now, so a future moment gives a positive span.
            var diff = new TimeSpan(Convert.ToDateTime(d).Ticks - DateTime.Now.Ticks);
            var days = (int)diff.TotalDays;
            var seconds = (int)diff.TotalSeconds;
 
            // 1.
            if (days < 0 || seconds < 0) return "hết hạn";
 
            // 2.
            if (days == 0)
            {
                if (seconds < 60) return "bây giờ";
                if (seconds < 120) return "1 phút nữa";
                if (seconds < 3600) return string.Format("{0} minutes nữa", 
                    Math.Floor((double)seconds / 60));
                if (seconds < 7200) return "1 giờ";
                // For example, 12000 seconds floors to 3 hours.
                if (seconds < 86400) return string.Format("{0} giờ", 
                    Math.Floor((double)seconds / 3600));
            }
 
            // 3.
            if (days == 1) return "ngày mai";
            if (days < 7) return string.Format("{0} ngày nữa", days);
            if (days < 31) return string.Format("{0} tuần nữa", 
                Math.Ceiling((double)days / 7));
            // Every span of 31 days or more ends here.
            if (days >= 31) return "hơn một tháng nữa";
 
            // 4.
            return null;
        }
        
        public static string GetActivePatientText(AccountStatus status)
        {
            switch (status)
            {
                case AccountStatus.Undefined:
                    return "Undefined";
                case AccountStatus.Active:
                    return "Active";
                 case AccountStatus.Pending:
                    return "Pending";
                case AccountStatus.Inactive:
                    return "In-active";
                // Any value outside the four named members yields an empty string.
                default:
                    return "";
            }     
          
        }
        
    }

}
