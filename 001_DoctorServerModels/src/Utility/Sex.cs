namespace DoctorServer.Models.Utility
{
    /// <summary>
    /// Female is 0, so an unset value reads as Female, and Invalid is -1.
    /// </summary>
    public enum Sex
    {
        Female = 0,
        Male = 1,
        Undefined = 2,
        Invalid = -1
    }
}
