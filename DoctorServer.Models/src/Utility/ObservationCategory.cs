/*
 * Observation categories numbered from 0, with custom set apart at 99.
 */
namespace DoctorServer.Models.Utility
{
    public enum ObservationCategory
    {
        Laboratory = 0,
        procedure = 1,
        vital_signs = 2,
        imaging = 3,
        measure = 4,
        custom = 99// tự nhập
    }
}
