/*
 * IncomPlete is 0, so an unset data state reads as IncomPlete.
 */
namespace DoctorServer.Models.Utility
{
    public enum DataState
    {
        IncomPlete = 0,
        Unverified = 1,
        Complete = 2
    }
}
