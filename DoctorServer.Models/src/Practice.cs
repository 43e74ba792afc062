namespace DoctorServer.Models
{
    /// <summary>
    /// Printing settings of a practice, copied into prescription listings.
    /// </summary>
    public class Practice : MongoObject
    {
        public string ConfirmationPrinterUri { get; set; }
        public bool PromptPrintPrescription { get; set; }
        public bool DoNotPrintConfirmation { get; set; }
    }
}
