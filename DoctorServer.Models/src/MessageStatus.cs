/*
 * Sent is 0, so an unset message status reads as Sent.
 */
namespace DoctorServer.Models
{
    public enum MessageStatus
    {
        Sent = 0,
        Delivered = 1

    }
}
