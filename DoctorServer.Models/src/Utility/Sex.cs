namespace DoctorServer.Models.Utility
{
    /// <summary>
    /// Female is 0, so an unset value reads as Female, and Invalid is -1. Other, Unknown and All
    /// were added after the first four with values of their own. Unknown and All are below the
    /// others, so "Gender > Sex.Unknown" lets All through unfiltered, like a negative gender in
    /// the patient search.
    /// </summary>
    public enum Sex
    {
        Female = 0,
        Male = 1,
        Undefined = 2,
        Invalid = -1,
        Other = 3,
        Unknown = -2,
        All = -3
    }
}
