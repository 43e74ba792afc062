/*
 * Three settable string properties, with no validation or logic of its own.
 */
namespace DoctorServer.Models
{
    public class SplitData
    {
        public string id { get; set; }
        public string dir { get; set; }
        public string pos { get; set; }
    }
}
