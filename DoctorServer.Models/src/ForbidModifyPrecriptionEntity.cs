namespace DoctorServer.Models
{
    /// <summary>
    /// One record per saved prescription (Key "prescriptId", PrescriptId its id), created with
    /// Status 1 on the first save.
    /// </summary>
    public class ForbidModifyPrecriptionEntity : MongoObject
    {
        public string Key { get; set; }
        public string PrescriptId { get; set; }
        public int Status { get; set; }
    }
}
