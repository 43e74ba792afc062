/*
 * Carries the id of a record to load for editing.
 */
namespace DoctorServer.Models.Request
{
    public class RecordGetToEdit
    {
        public string RecordId { get; set; }
    }
}
