/*
 * Id, name and code of a ward.
 */
namespace DoctorServer.Models.Response
{
    public class WardResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }

        public string Code { get; set; }
    }
}
