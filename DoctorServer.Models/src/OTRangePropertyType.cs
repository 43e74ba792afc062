/*
 * What an OT range depends on, numbered from 1; 0 matches neither.
 */
namespace DoctorServer.Models
{
    public enum OTRangePropertyType
    {
        Gender = 1,
        CurrentTime = 2
    }
}
