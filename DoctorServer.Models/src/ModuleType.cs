/*
 * Declared out of order: Project is 2 and Client is 3.
 */
namespace DoctorServer.Models
{
    public enum ModuleType
    {
        Vendor = 1,
        Client = 3,
        Project = 2
    }
}
