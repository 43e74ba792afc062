/*
 * Role entry with a name, an integer code and a description.
 */
namespace DoctorServer.Models
{
    public class Role : MongoObject
    {
        public string Name { get; set; }
        public int Code { get; set; }
        public string Descripion { get; set; }
    }
}
