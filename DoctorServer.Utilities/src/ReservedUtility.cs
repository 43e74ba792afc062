/*
 * Declares a public class in this namespace that has no fields or methods.
 */
namespace DoctorServer.Utilities
{
    public class ReservedUtility
    {

    }
}
