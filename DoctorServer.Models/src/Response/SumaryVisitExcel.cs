/*
 * Row shapes for counts split by gender. SumaryVisitExcel holds five counters, CountOfTypeI to
 * CountOfTypeV. SumaryByClinicalVisitExcel holds four suffixed counters plus CountOfType. Every
 * counter is an int that starts at 0.
 */
using DoctorServer.Models.Utility;

namespace DoctorServer.Models.Response
{
    public class SumaryVisitExcel
    {
        public Sex Gender { get; set; }
        public int CountOfTypeI { get; set; }
        public int CountOfTypeII { get; set; }
        public int CountOfTypeIII { get; set; }
        public int CountOfTypeIV { get; set; }
        public int CountOfTypeV { get; set; }
    }
    public class SumaryByClinicalVisitExcel
    {
        public Sex Gender { get; set; }
        public int CountOfType_rhm { get; set; }
        public int CountOfType_mat { get; set; }
        public int CountOfType_ha { get; set; }
        public int CountOfType_san { get; set; }
        public int CountOfType { get; set; }
    }
}
