/*
 * How a subclinical visit was created, numbered 1 and 2; 0 matches neither.
 */
namespace DoctorServer.Models.Utility
{
    public enum SubClinicalVisitUtility
    {
        OnCreate = 1,
        CreateByDoctor = 2
    }
}
