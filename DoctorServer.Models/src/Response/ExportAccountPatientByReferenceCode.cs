/*
 * One row of a patient account export: an int STT, then personal fields, group name and the
 * account's username and password, all as strings.
 */
namespace DoctorServer.Models.Response
{
    public class ExportAccountPatientByReferenceCode
    {
        public int STT { get; set; }

        public string FullName { get; set; }

        public string YOB { get; set; }

        public string Sex { get; set; }

        public string CMT { get; set; }

        public string Phone { get; set; }

        public string Address { get; set; }

        public string GroupName { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
}
