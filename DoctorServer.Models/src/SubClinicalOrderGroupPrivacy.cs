/*
 * Who sees a subclinical order group, from 1; 0 matches neither.
 */
namespace DoctorServer.Models
{
    public enum SubClinicalOrderGroupPrivacy
    {
        OnlyMe = 1,
        InGroup = 2
    }
}
