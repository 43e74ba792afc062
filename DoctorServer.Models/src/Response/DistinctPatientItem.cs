/*
 * One patient row in which every field, including date of birth and last visit, is held as a
 * string.
 */
namespace DoctorServer.Models.Response
{
    public class DistinctPatientItem
    {
        public string FullName { get; set; }
        public string DOB { get; set; }
        public string Code { get; set; }
        public string GroupName { get; set; }
        public string GetLastVisit { get; set; }
        public string TinhTrang { get; set; }
        public string SetIsTest { get; set; }
    }
}
