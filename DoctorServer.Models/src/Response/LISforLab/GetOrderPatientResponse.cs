/*
 * Response holding an int code, a comment and a list of LISOrder entries. Each entry pairs an
 * order code with an OMLHL7 string.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response.LISforLab
{
    public class GetOrderPatientResponse
    {
        public int code { get; set; }
        public List<LISOrder> LISOrders{ get; set; }
        public string comment { get; set; }
    }
    public class LISOrder
    {
        public string OrderCode { get; set; }
        public string OMLHL7 { get; set; }
    }
}
