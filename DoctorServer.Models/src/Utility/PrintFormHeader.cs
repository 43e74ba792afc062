/*
 * Which print form a header applies to; All is 0, the unset value.
 */
namespace DoctorServer.Models.Utility
{
    public enum PrintFormHeader
    {
        All = 0,
        Prescription = 1,
        ClinicalFormA4 = 2,
        ClinicalFormA5 = 3,
        LaboratoryResultHeader = 4
    }
}
