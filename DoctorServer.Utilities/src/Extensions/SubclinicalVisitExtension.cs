/*
 * Turns a short status code string into a Vietnamese display label through one string extension
 * method.
 */
namespace DoctorServer.Utilities.Extensions
{
    public static class SubclinicalVisitExtension
    {
        public static string ToSubclinicalVisitHL7StatusString(this string status)
        {
            // Stays empty for any code no case matches, null included, since a null string matches
            // none of the cases.
            var result = "";
            // Matching is exact and case-sensitive, so "ip" or " IP" returns the empty result.
            switch (status)
            {
                case "IP":
                    result = "Chưa đóng tiền";
                    break;
                case "SC":
                    result = "Chưa thực hiện";
                    break;
                case "A":
                    result = "Đang thực hiện";
                    break;
                case "CM":
                    result = "Đã thực hiện";
                    break;
                case "CA":
                    result = "Đã hủy";
                    break;
                case "ER":
                    result = "Lỗi hệ thống";
                    break;
            }

            return result;
        }
    }
}
