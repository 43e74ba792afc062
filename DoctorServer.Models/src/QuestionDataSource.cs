/*
 * Stored item that pairs display text with an image source string.
 */
namespace DoctorServer.Models
{
    public class QuestionDataSource: MongoObject
    {
        public string Text { get; set; }
        public string ImageSrc { get; set; }
    }
}
