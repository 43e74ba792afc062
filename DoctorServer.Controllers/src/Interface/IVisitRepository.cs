/*
 * Declares the synchronous data-access contract for Visit records and their images, PDFs,
 * diseases, documents, logs, mail logs and related reports. Most keys are MongoDB ObjectId values,
 * though a few lookups take strings. Lookups return a single Visit or a list, and searches take
 * either filter objects or long parameter lists. Many searches hand back a count through an out or
 * ref total, and most writes report success through a bool. No member returns a Task, so each call
 * blocks the caller until it finishes, and several names are overloaded, so the argument list
 * decides which member runs.
 */
using DoctorServer.Models;
using DoctorServer.Models.Request;
using DoctorServer.Models.Response;
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using System;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface IVisitRepository
    {
        #region Post
        List<Visit> GetListVisitByGroup(ObjectId groupId);
        List<Visit> FilterVisitByGroup(ObjectId groupId, ObjectId doctorId, DateTime from, DateTime to);
        /// <summary>
        /// total is passed by ref, so the caller must initialize it before the call and the
        /// implementation may overwrite it.
        /// </summary>
        List<Visit> ListVisitOfPatientByUser(ObjectId userId, ObjectId patientId, int top, ref int total);
        List<Visit> ListVisitOfPatientInGroup(ObjectId groupId, ObjectId patientId);
        /// <summary>
        /// This method pages with take and skip and passes total by ref, like
        /// ListVisitOfPatientByUser.
        /// </summary>
        List<Visit> ListVisitHistoryOfPatientByUser(ObjectId userId, ObjectId patientId, int take, int skip, ref int total);
        List<Visit> ListVisitOfPatientAll(ObjectId patientId, int top, ref int total);
        List<Visit> AllVisitOfGroup(ObjectId groupId);
        List<Visit> AllVisitOfGroupOrderByAsc(ObjectId groupId);
        /// <summary>
        /// This returns VisitReturn items instead of Visit and takes total by ref, not out.
        /// </summary>
        List<VisitReturn> ListVisitByUser(SearchFulltextVisitFilter visitByUserFilter, ref int total);
        /// <summary>
        /// This overload has no score argument, while a later overload adds an int score before
        /// total; because total is out, every implementation must assign it.
        /// </summary>
        List<Visit> SearchFulltextVisitByUser(SearchFulltextVisitFilter searchFulltextVisitFilter, out int total);
        /// <summary>
        /// Here modifyBy is a string, while many other writes take it as an ObjectId, so callers
        /// must pass the form that each member declares.
        /// </summary>
        bool CreateVisit(Visit visit, string modifyBy);
        /// <summary>
        /// Both reference-code lookups take a pair of strings, systemCode and referenceCode,
        /// instead of an ObjectId.
        /// </summary>
        bool CheckExistByReferenceCode(string systemCode, string referenceCode);
        Visit GetVisitByReferenceCode(string systemCode, string referenceCode);
        Visit GetVisit(ObjectId id);
        Visit GetVisitByTestSampleId(string testSampleId);
        Visit GetFirstVisitOfPatient(ObjectId patientId);

        /// <summary>
        /// Lấy danh sách visit liên quan
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        List<Visit> GetRelatedVisits(ObjectId id, ObjectId refVisitId);

        /// <summary>
        /// This overload of GetRelatedVisits has no refVisitId argument; the two-argument form is
        /// declared just above it.
        /// </summary>
        List<Visit> GetRelatedVisits(ObjectId id);
        List<Visit> GetRelatedVisitsByTestSampleId(string testSampleId);
        /// <summary>
        /// Images and PDFs are passed as whole lists for one visit, together with the modifying
        /// user's ObjectId.
        /// </summary>
        bool SaveListImage(ObjectId id, List<VisitImage> images, ObjectId modifyBy);
        bool SaveListPdf(ObjectId id, List<VisitPdf> pdfDocuments, ObjectId modifyBy);
        /// <summary>
        /// lastVisit is out, so the implementation returns an ObjectId through it alongside the
        /// bool result.
        /// </summary>
        bool DeleteVisit(Visit visit, out ObjectId lastVisit);
        /// <summary>
        /// fileName is ref, so the caller supplies a string and reads it back after the call,
        /// because the implementation may replace it.
        /// </summary>
        bool RemoveImage(ObjectId visitId, ObjectId imageId, ref string fileName, ObjectId modifyBy);
        bool RemovePdf(ObjectId visitId, ObjectId pdfId, ref string fileName, ObjectId modifyBy);
        bool RemoveDocument(ObjectId visitId, ObjectId documentId, ObjectId modifyBy);
        /// <summary>
        /// EditImage and EditPdf each take both a userId ObjectId and a modifyBy string, but in
        /// different parameter orders, so positional arguments must follow each signature exactly.
        /// </summary>
        bool EditImage(ObjectId visitId, ObjectId imageId, int privacy, string title, string comment, bool isKeyImage, ObjectId userId, string modifyBy);
        bool EditPdf(ObjectId visitId, ObjectId pdfId, int privacy, ObjectId userId, string modifyBy, string comment, bool isKeyDoc);

        bool SaveDisease(ObjectId visitId, ObjectId diseaseId, string name, ObjectId modifyBy);

        bool RemoveDisease(ObjectId visitId, ObjectId diseaseId, ObjectId modifyBy);
        /// <summary>
        /// Callers receive a VisitDocument back instead of a success flag.
        /// </summary>
        VisitDocument SaveDocument(ObjectId visitId, VisitDocument visitDocument, ObjectId modifyBy);

        List<VisitDocument> GetListDocumentByVisitId(ObjectId visitId);

        VisitDocument DocumentById(ObjectId documentId);

        /// <summary>
        /// Lấy danh sách encounter Dành cho Encounter đặt lịch/gọi số/ bệnh án
        /// </summary>
        /// <returns></returns>
        List<Visit> GetListEncounterForPatientByType(ObjectId patientId, VisitType visitType, int skip, int take, out int total);
        /// <summary>
        /// These full-text overloads put an int score before the out total; the Advance and Small
        /// variants each take their own filter type.
        /// </summary>
        List<Visit> SearchFulltextVisitByUser(SearchFulltextVisitFilter searchFulltextVisitFilter, int score, out int total);
        List<Visit> SearchFulltextVisitByUser2(SearchFulltextVisitAdvance searchFulltextVisitFilter, int score, out int total);
        List<Visit> SearchFulltextVisitSmallByUser(SearchFulltextVisitSmallFilter searchFilter, int score, out int total);
        /// <summary>
        /// The user variant returns a count through out total, while the group variant below has no
        /// total and adds address, groupId and a searchWith3Field switch.
        /// </summary>
        List<Visit> SearchDuplicatesVisitByUser(string fullName, string dob, Sex gender, string cmnd, string phone, ObjectId userId, out int total);

        List<Visit> SearchDuplicatesVisitByGroup(string fullName, string dob, Sex gender, string cmnd, string phone, string address, ObjectId groupId, bool searchWith3Field);

        bool UpdateVisitReason(ObjectId visitId, string Reason, ObjectId modifyBy);
        bool UpdateVisitRoom(ObjectId visitId, ObjectId roomId, string roomName, ObjectId modifyBy);
        /// <summary>
        /// UpdateVisitStatus takes modifyBy as a string plus a separate userId, while most
        /// neighbouring field updates take an ObjectId modifyBy.
        /// </summary>
        bool UpdateVisitStatus(ObjectId visitId, VisitStatus visitStatus, string modifyBy, ObjectId userId);
        bool UpdateVisitClinicalInfo(ObjectId visitId, string ClinicalInfo, ObjectId modifyBy);
        bool UpdateSubClinicalConclusion(ObjectId visitId, string SubClinicalConclusion, ObjectId modifyBy);
        /// <summary>
        /// This is the only field update in this block that takes no modifier argument.
        /// </summary>
        bool UpdateVisitTestSampleId(ObjectId visitId, string testSampleId);
        bool UpdateVisitConclusion(ObjectId visitId, string Conclusion, ObjectId modifyBy);
        bool UpdateVisitDiagnoseInit(ObjectId visitId, string DiagnoseInit, ObjectId modifyBy);
        /// <summary>
        /// This method takes the disease ids as a List&lt;ObjectId&gt; together with the reason and
        /// clinical info, and modifyBy is a string.
        /// </summary>
        bool UpdateVisitInfo(ObjectId visitId, string Reason, string ClinicalInfo, List<ObjectId> DiseaseIds, string modifyBy);
        bool UpdateVisitHisInfo(ObjectId visitId, string hisCode, string referenceCode, string modifyBy);

        #endregion

        VisitReturnForForm GetCommonInfoForVisit(ObjectId objectId);

        /// <summary>
        /// All three logging members return void, so callers get no success signal; the second
        /// overload takes a whole Visit, an ObjectId modifier, referInfo and a LogEnum type.
        /// </summary>
        void SaveLogVisit(ObjectId visitId, string modifiedBy, string contentLog);
        void SaveLogVisit(Visit visit, ObjectId modifyByUserId, string contentLog, string referInfo, LogEnum type);
        void CheckAndSaveLogVisit(ObjectId visitId, string modifiedBy, string contentLog, ObjectId modifyByUserId);
        List<VisitLog> GetVisitLogById(ObjectId Id);
        /// <summary>
        /// GetTotalVisit returns a long, while GetAllVisit pages with int skip and take.
        /// </summary>
        long GetTotalVisit();
        List<Visit> GetAllVisit(int skip, int take);
        /// <summary>
        /// The second overload also takes a list of group ids.
        /// </summary>
        List<Visit> GetVisitsByIds(List<ObjectId> ids);
        List<Visit> GetVisitsByIds(List<ObjectId> ids, List<ObjectId> groupIds);
        List<Visit> GetVisitsByPatientId(ObjectId patientId);
        bool UpdateVisitTag(ObjectId visitId, List<string> tagName, string modifyBy);
        bool UpdateVisitInfoCore(ObjectId visitId, Visit request, string modifyBy);
        bool UpdateVisitInfoCoreIsCovid(ObjectId visitId, Visit request, string modifyBy);
        /// <summary>
        /// These five lookups each take a patient id and return a single Visit.
        /// </summary>
        Visit GetVisitHasDoctorInCare(ObjectId patientId);
        Visit GetVisitHasNursingInCare(ObjectId patientId);
        Visit GetVisitHasPharmacist(ObjectId patientId);
        Visit GetVisitHasPsychiatrist(ObjectId patientId);
        Visit GetVisitHasCoordinator(ObjectId patientId);

        /// <summary>
        /// Nhóm BN Điều Trị
        /// </summary>
        /// <param name="searchFulltextVisitFilter"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        List<TreatmentPatientGroup> SearchTreatmentPatientGroup(SearchTreatmentPatientGroupFilter searchFulltextVisitFilter, out int total);
        /// <summary>
        /// This search takes a nullable minAge and maxAge, a sort field name with a bool sort flag,
        /// and skip and take for paging, and it returns the count through out total.
        /// </summary>
        List<Visit> SearchReportPatientGroup(string fullName, string patientCode, string phone, string address, ObjectId groupId, ObjectId roomId, ObjectId examId, int? minAge, int? maxAge, Sex gender, string provinceName, string districtName, string wardName, DateTime from, DateTime to, string field, bool sort, int skip, int take, out int total);

        /// <summary>
        /// Tìm kiếm lịch hẹn
        /// </summary>
        /// <returns></returns>
        List<Visit> SearchVisitSchedule(string fullName, string patientCode, string phone, Sex gender, ObjectId groupId, ObjectId DAGId, ObjectId scheduleEventId, int skip, int take, out int total);
        /// <summary>
        /// This returns TreatmentPatientGroup items for one group, with no paging and no total.
        /// </summary>
        List<TreatmentPatientGroup> ExportTreatmentPatientGroup(ObjectId groupId);
        bool LogSendMail(SendEmailForPatient sendEmailForPatient);
        /// <summary>
        /// contentType is a nullable int, so callers may pass null.
        /// </summary>
        SendEmailForPatient GetSendEmailForPatient(ObjectId visitId, ObjectId patientId, string email, int? contentType);
        bool UpdateSendMailLog(SendEmailForPatient sendEmailForPatient);
        TreatmentPatientGroup UpdateAllName(ObjectId objectId);
        Visit GetLastVisitInTreatment(ObjectId patientId);
        Visit GetLastVisit(ObjectId patientId);
        SendEmailForPatient GetSendActiveLinkEmailForPatient(string email, string activeCode);
        /// <summary>
        /// This returns raw BsonDocument items instead of typed Visit objects, so callers must read
        /// the fields by name.
        /// </summary>
        List<MongoDB.Bson.BsonDocument> GetVisitUnReportCovid();
        bool AddReportCovidPatient(ReportCovidPatient item);
        ReportCovidPatient GetReportCovidByVisit(ObjectId visitId);
        List<ObjectId> GetAllGroupIdsByPatient(ObjectId patientId);
        /// <summary>
        /// This takes a second group id, defaultGroupId, in addition to groupId.
        /// </summary>
        List<ReceivingPatientCovid19> AllReceivingPatientOfGroup(ObjectId groupId, ObjectId defaultGroupId);
        /// <summary>
        /// Unlike the other paged searches, total here is an out long, not an int.
        /// </summary>
        List<Visit> SearchPatientByGroup(string textSearch, ObjectId groupId, int skip, int take, out long total);
        List<Visit> SearchPatientNameByGroup(string textSearch, ObjectId groupId);
        long CountVisitByPatientId(ObjectId patientId);

        #region Cập nhật từ HIS
        /// <summary>
        /// All fields are passed in one call, including a list of DiseaseView items and a
        /// VisitService, and the result is reported as a bool.
        /// </summary>
        bool UpdateVisitFromHis(ObjectId id, ObjectId doctorId, DateTime visitDate, string visitReason, string clinicalInfomation, ObjectId roomId, string roomName, ObjectId presenterDoctor, List<DiseaseView> diseases, string DiagnoseInit, VisitService service);
        bool UpdateVisitService(ObjectId id, VisitService service);
        bool DeleteVisitServiceFromHis(ObjectId id);
        bool SetDoctor(Visit visit);
        #endregion

        void MigratePatientUsginNameVisit();

        #region cập nhật thông tin theo tờ khai y tế
        bool UpdateMedicalReportInfo(ObjectId id, Visit request, string modifyBy);

        /// <summary>
        /// nextAppointmentDate is a nullable DateTime, so callers may pass null.
        /// </summary>
        bool UpdateNextAppointmentDateFromPrescription(ObjectId id, DateTime? nextAppointmentDate, string advice, string modifyBy);
        #endregion

        List<Visit> GetListToRemindReVisit();
        /// <summary>
        /// daysago is an int argument, while GetListToRemindReVisit above takes no parameters.
        /// </summary>
        List<Visit> GetListToRemindRating(int daysago);

        /// <summary>
        /// bỏ dữ liệu undefined khi nhập phiếu khám bệnh
        /// </summary>
        /// <param name="id"></param>
        /// <param name="request"></param>
        /// <param name="modifyBy"></param>
        /// <returns></returns>
        bool UpdateMedicalHistory(ObjectId id, Visit request, string modifyBy);
    }
}
