namespace DoctorServer.Models.Utility
{
    /// <summary>
    /// New is 0, so unset entries read as New, and the values match ClinicalStatus one for one.
    /// </summary>
    public enum SubclinicalVisitStatus
    {
        //              ----           |--             PERFOM
        //                      REQUEST             REPORT               DIAGNOSIS
        // A SubClinical       new    ||-  Complete ||               |    new completed
        // A Report            new    ||            |-- Complete     |    new complted
        // A DiagnosisReport   new    ||            ||              |-   new
        New = 0,
        Processing = 1,
        Processed = 2,
        Cancelled = 3
    }
}
