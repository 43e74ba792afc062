/*
 * Extends VisitReturn with an isolation address, a test date and a string date of birth. It also
 * adds separate Day, Month and Year ints, which default to 0.
 */
using System;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class VisitReturnForForm : VisitReturn
    {
        public string IsolationAddress { get; set; }
        public DateTime? DateOfTestCovid { get; set; }
        public string DateOfBirth { get; set; }
        public int Day { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }
    }
}
