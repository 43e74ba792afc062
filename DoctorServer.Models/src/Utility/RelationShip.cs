/*
 * Family relations from 0, so an unset value reads as Father.
 */
namespace DoctorServer.Models.Utility
{
    public enum RelationShip
    {
        Father = 0,
        Mother = 1,
        Brother = 2,
        Sister = 3,
        Children = 4,
        GrandFather = 5,
        GrandMother = 6
    }
}
