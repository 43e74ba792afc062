/*
 * Links two parties, p1 and p2, under one relationship label.
 */
namespace DoctorServer.Models.Request
{
    public class PatientFamilySaveRequest
    {
        public string p1 { get; set; }
        public string p2 { get; set; }
        public string relationShip { get; set; }
    }
}
