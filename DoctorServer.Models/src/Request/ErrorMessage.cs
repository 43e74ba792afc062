/*
 * Declares an empty internal class with no members, visible only inside this assembly.
 */
namespace DoctorServer.Models.Request
{
    class ErrorMessage
    {
    }
}
