/*
 * A page of medical order visit items with a long total count.
 */
namespace DoctorServer.Models.Response
{
    public class GetListMedicalOrderVisitByGroupIdResponse
    {
        public long Total { get; set; }
        public System.Collections.Generic.List<MedicalOrderVisitResponse> Data { get; set; }
    }
}
