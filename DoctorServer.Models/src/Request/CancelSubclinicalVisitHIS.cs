namespace DoctorServer.Models.Request
{
    /// <summary>
    /// There are no validation attributes, so both ids may arrive null.
    /// </summary>
    public class CancelSubclinicalVisitHIS
    {
        public string SubClinicalVisitId { get; set; } // SubClinicalVisitId in PMR
        public string DoctorPmrId { get; set; } // Person who cancel current order SubClinical
    }
}
