using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
    /// <summary>
    /// A time of day at which a push notification is sent; embedded in Group and TreatmentProcess
    /// (PushNotifyTimes). No field of it is read or written in this code base, so it declares
    /// none, and stored fields are skipped on read.
    /// </summary>
    [BsonIgnoreExtraElements]
    public class PushNotifyTime
    {
    }
}
