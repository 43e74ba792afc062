namespace DoctorServer.Models.Utility
{
    /// <summary>
    /// No 0 member, so an unset layout is neither Table nor List.
    /// </summary>
    public enum TemplateDrugList
    {
        Table = 1, // bảng
        List = 2 // dạng list
    }
}
