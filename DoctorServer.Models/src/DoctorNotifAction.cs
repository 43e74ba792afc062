/*
 * Actions a doctor notification reports, banded by hundreds: None at 0, group events from 100,
 * patient events from 200 and visit events from 300.
 */
namespace DoctorServer.Models
{
    public enum DoctorNotifAction
    {
        None = 0,
        CreateGroup = 100,
        EditGroup = 101,
        AddMember = 102,
        InviteByEmail = 103,
        RemoveMember = 104,
        AssignGroupAdmin = 105,
        ChangeOwner = 106,
        InviteByNotifi = 107,
        InviteDeny = 108,
        InviteAccept = 109,
        LeaveGroup = 110,
        /// <summary>
        /// 111 is skipped, so the group band runs 100 to 110, then 112 to 116.
        /// </summary>
        JoinGroup = 112,
        KichGroup = 113,
        CloseGroup = 114,
        ParentGroupClose = 115,
        CloseGroupDone = 116,


        AddPatient2Group = 200,
        RemovePatient = 201,
        EditPatient = 202,

        AddVisit = 300,
        AddNotePublic = 301,
        EditNotePublic = 302,
        AddNotePrivate = 303,
        EditNotePrivate = 304,

        /// <summary>
        /// Test-result, disease and treatment actions continue the 300 band without gaps, up to
        /// EditVisit at 312.
        /// </summary>
        AddTestResult = 305,
        DeleteTestResult = 306,
        EditTestResult = 307,

        AddVisitDisease = 308,
        DeleteVisitDisease = 309,

        AddTreatment = 310,
        EditTreatment = 311,

        EditVisit = 312
    }
}
