using MongoDB.Bson;

namespace DoctorServer.Models
{
    /// <summary>
    /// Values of the current request. CurrentPracticeId is ObjectId.Empty until it is set.
    /// </summary>
    public class RequestProperties
    {
        public ObjectId CurrentPracticeId { get; set; }
    }
}
