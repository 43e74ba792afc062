/*
 * Kinds of conversation, numbered from 1, so 0 matches no member.
 */
namespace DoctorServer.Models
{
    public enum ConversationType
    {
        PrivateDoctorPaient = 1,
        Group = 2,
        Visit = 3
    }
}
