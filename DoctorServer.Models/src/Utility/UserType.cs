/*
 * Patient is 0 and Doctor 1; roles 10 to 17 follow, declared out of order, with Admin at 90 and
 * SystemAdmin at 100.
 */
namespace DoctorServer.Models.Utility
{
    public enum UserType
    {
        Patient = 0,
        Doctor = 1,
        ObservationMangament = 10,
        FormMangament = 11,
        LibraryMangament = 12, // nghiệp vụ y khoa
        SubclinicalOrderMangament = 13,
        MedicationMangament = 14,
        Admin = 90,
        SystemAdmin = 100,
        TreatmentProcessManagement = 15,
        ViewStatistic = 16,
        CDSRule = 17
    }
}
