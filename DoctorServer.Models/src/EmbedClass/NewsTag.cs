/*
 * Tag entry with lower-case id and name strings, both null until set.
 */
namespace DoctorServer.Models.EmbedClass
{
    public class NewsTag
    {
        public string id { get; set; }

        public string name { get; set; }
    }
}
