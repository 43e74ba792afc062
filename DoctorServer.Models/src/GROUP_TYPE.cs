namespace DoctorServer.Models
{
    /// <summary>
    /// Kinds of group whose shared medications a system admin sees. GetListGroupDoctorNested reads
    /// these ints as RoleType, so DOCTOR matches Owner and Personal matches Admin.
    /// </summary>
    public enum GROUP_TYPE
    {
        DOCTOR = 1,
        Personal = 2
    }
}
