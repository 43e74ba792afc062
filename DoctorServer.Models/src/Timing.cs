using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
    /// <summary>
    /// Thời điểm uống: when a dose is taken; embedded in Dosage. No field of it is read or written
    /// in this code base, so it declares none, and stored fields are skipped on read.
    /// </summary>
    [BsonIgnoreExtraElements]
    public class Timing
    {
    }
}
