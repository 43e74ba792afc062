namespace DoctorServer.Models.Utility
{
    /// <summary>
    /// user is 0, so an unset ordering reads as user.
    /// </summary>
    public enum ListOrder
    {
        user = 0,
        system = 1,
        priority = 2, // theo thu tu cua MDO
        alphabet = 3, // a b c d
        date = 4
    }
}
