using DoctorServer.Models;
using DoctorServer.Models.Response;
using MongoDB.Bson;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DoctorServer.Controllers.Interface
{
    /// <summary>
    /// Mixes Task-returning and synchronous members, so check each return type before calling.
    /// </summary>
    public interface IPrecriptionRepository
    {

        Task<Prescription> AddPrecription(Prescription item);

        Task<List<PrescriptionResponse>> GetPrecriptionsByVisitId(ObjectId visitId);

        Prescription GetPrecriptionById(ObjectId id);
        List<Prescription> GetPrecriptionsByPatientId(ObjectId patientId);
        /// <summary>
        /// take defaults to 0 when omitted. The synchronous overload above returns Prescription
        /// records, while this one returns PrescriptionResponse items.
        /// </summary>
        Task<List<PrescriptionResponse>> GetPrecriptionsByPatientId(ObjectId PatientId, Boolean approved, int take = 0);

        Task<MedicationPrescriptionDetailRequest> AddMedicationRequest(ObjectId prescriptionId,
             MedicationPrescriptionDetailRequest medicationRequest);

        Task<MedicationPrescriptionDetailRequest> UpdateMedicationRequest(ObjectId prescriptionId, MedicationPrescriptionDetailRequest medicationRequest);
        Task<bool> UpdateMedicationStatusAndCode(Prescription prescription);

        Task<bool> UpdatePrescriptionStatus(ObjectId prescriptionId, PrescriptionStatus status);
        Task<bool> UpdatePrescriptionApprovingStatus(ObjectId prescriptionId, PrescriptionStatus status, string message, User approver);
        
        Task<bool> SavePrescription(Prescription prescription);

        /// <summary>
        /// Keyed by visit rather than prescription. ReExaminationDate is nullable.
        /// </summary>
        Task<bool> SavePrescriptionReExaminationDateByVisit(ObjectId visitId, DateTime? ReExaminationDate, string Note);

        Task<bool> SaveGeneralInfo(Prescription prescription);
        /// <summary>
        /// Synchronous, unlike the surrounding save and remove calls.
        /// </summary>
        bool ExportPdfUrl(Prescription prescription);
        Task<bool> RemoveMedicationRequest(ObjectId prescriptionId, ObjectId medicationRequestId);
        Task<bool> RemovePrescription(ObjectId prescriptionId);
        Task<bool> RemovePrescriptions(ObjectId patientId);
        /// <summary>
        /// Returns a string rather than a flag.
        /// </summary>
        string SharePrescription(ObjectId prescriptionId);
        Task<List<PrescriptionSample>> GetPrecriptionSamplesByGroupId(ObjectId groupId);
        Task<PrescriptionSample> CreatePrescriptionSample(Prescription item,
            string title,
            ObjectId creatorId,
            string creatorName,
            ObjectId groupId);
        Task<bool> SavePrescriptionSample(PrescriptionSample sample);
        /// <summary>
        /// Synchronous. It reports the error through errMsg and the result through newPres, and
        /// both out values are assigned on every normal return.
        /// </summary>
        bool AddPrescriptionFromSample(ObjectId prescriptionId,ObjectId sampleId,out string errMsg,out Prescription newPres);
        Task<bool> RemovePrescriptionSample(ObjectId sampleId);

        /// <summary>
        /// Count approved prescriptions in visit by visit ObjectID
        /// </summary>
        Task<int> CountApprovedPrescriptionInVisit(ObjectId visitId);

        /// <summary>
        /// Lấy danh sách đơn thuốc đã được kê và được phê duyệt của một lần khám
        /// </summary>
        /// <param name="visitId">ID lần khám bệnh</param>
        /// <returns>Danh sách các đơn thuốc</returns>
        Task<List<PrescriptionResponse>> GetApprovedPrecriptionsByVisitId(ObjectId visitId);
        
        // Chuyển đổi Code thuốc trong đơn thuốc
        void MigrateMedicalCodeInPrescription();

        /// <summary>
        /// The created-date bounds are non-nullable and status is an int, so every call supplies
        /// them. total is an out int.
        /// </summary>
        List<Prescription> FilterPrecriptions(string medicationName, ObjectId creator, DateTime createdDateFrom, DateTime createdDateTo, int status, List<ObjectId> patientIds, List<ObjectId> visitIds, int skip, int take, out int total);

        /// <summary>
        /// Kiểm tra xem một Code thuốc có đang được sử dụng trong một đơn thuốc nào đó hay không?
        /// </summary>
        bool CheckMedicationCodeIsUsed(string code);
    }
}
