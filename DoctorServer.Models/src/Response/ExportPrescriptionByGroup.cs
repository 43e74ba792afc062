namespace DoctorServer.Models.Response
{
    /// <summary>
    /// Dates are carried as strings, so they are formatted before filling.
    /// </summary>
    public class ExportPrescriptionByGroup
    {
        public int STT { get; set; }

        public string FullName { get; set; }

        public string DateOfBirth { get; set; }

        public string Address { get; set; }

        public string Phone { get; set; }

        public string CreatedDate { get; set; }

        public string Medication { get; set; }

        public string DoctorComment { get; set; }
    }
}
