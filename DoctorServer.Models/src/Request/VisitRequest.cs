/*
 * Declares VisitRequest with no members, so binding into it carries no data.
 */
namespace DoctorServer.Models.Request
{
    public class VisitRequest
    {
    }
}
