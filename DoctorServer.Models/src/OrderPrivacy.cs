namespace DoctorServer.Models
{
    /// <summary>
    /// OnlyMe is 3 here but 1 in PrivacyPolicy, and no member is 0.
    /// </summary>
    public enum OrderPrivacy
    {
        All = 1,
        Internal = 2, // to members at org
        OnlyMe = 3 // me
    }
}
