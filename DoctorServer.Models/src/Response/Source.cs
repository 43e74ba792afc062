/*
 * Where a result comes from, numbered 1 to 3; 0 is not a member.
 */
namespace DoctorServer.Models.Response
{
    public enum Source
    {
        NotResult = 1,
        ResultFromPacs = 2,
        General = 3
    }
}
