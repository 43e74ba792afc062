/*
 * Codes for logged actions, grouped by hundreds: 100 to 115 for group and membership actions, 200
 * to 203 for patients, and 300 to 322 for visits and their notes, tests and treatments.
 */
namespace DoctorServer.Models
{
    /// <summary>
    /// Has no 0 member, unlike DoctorNotifAction's None. 110 is CloseGroupDone and 111 is
    /// LinkAccount here, while DoctorNotifAction uses 110 for LeaveGroup and 116 for
    /// CloseGroupDone.
    /// </summary>
    public enum LogAction
    {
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
        CloseGroupDone = 110,
        LinkAccount = 111,
        ChangeDisplayName = 112,
        RmAdmin = 113,
        AcceptToJoin = 114,
        Leave = 115,

        /// <summary>
        /// Patient actions start a new hundred, so 116 to 199 are unused.
        /// </summary>
        AddPatient2Group = 200,
        RemovePatient = 201,
        EditPatient = 202,
        UpdatePatient = 203,

        /// <summary>
        /// The visit band runs without gaps from 300; blank lines below only group related actions.
        /// </summary>
        AddVisit = 300,
        AddNotePublic = 301,
        EditNotePublic = 302,
        AddNotePrivate = 303,
        EditNotePrivate = 304,

        AddTestResult = 305,
        DeleteTestResult = 306,
        EditTestResult = 307,

        AddVisitDisease = 308,
        DeleteVisitDisease = 309,

        AddTreatment = 310,
        EditTreatment = 311,

        EditVisit = 312,
        DiagnosisAuto = 313,
        DiagnosisManual = 314,
        SelectResultFromIndications = 315,
        DeselectResultFromIndications = 316,
        SelectResultFromSymptom = 317,
        DeselectResultFromSymptom = 318,
        ChangeConfidenceIndex = 319,
        ConsultationTreatment = 320,
        WriteImageResult = 321,
        /// <summary>
        /// At 322 this is the highest value in the enum.
        /// </summary>
        CreateTreatmentIndicationForTest = 322
    }
}
