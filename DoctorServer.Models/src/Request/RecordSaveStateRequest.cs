/*
 * Sets a record's data state, given as a plain int, by record id.
 */
namespace DoctorServer.Models.Request
{
    public class RecordSaveStateRequest
    {
        public int DataState { get; set; }
        public string RecordId { get; set; }
    }
}
