
/*
 * Pairs an OTId with a GroupId and an int OrderNumber.
 */
namespace DoctorServer.Models.Response
{
    public class OTOrderResponse
    {
        public string OTId { get; set; }
        public string GroupId { get; set; }
        public int OrderNumber { get; set; }
    }
}
