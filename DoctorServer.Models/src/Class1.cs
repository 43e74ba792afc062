/*
 * Empty public class with no members in the models namespace.
 */
namespace DoctorServer.Models
{
    public class Class1
    {
    }
}
