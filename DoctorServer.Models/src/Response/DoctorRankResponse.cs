/*
 * Plain data for one doctor rank, holding only its id and name.
 */
namespace DoctorServer.Models.Response
{
    public class DoctorRankResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
