/*
 * Declares the storage contract for Medication records keyed by MongoDB ObjectId. It covers
 * duplicate checks, keyword lookups that page with skip and take and report a total through an out
 * parameter, single and batch reads, and writes that return a success flag.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System.Collections.Generic;
namespace DoctorServer.Controllers.Interface
{
    public interface IMedicationRepository
    {
        bool CheckDuplicateName(string name, ObjectId id, string content);
        bool CheckDuplicateCode(string code, ObjectId id);
        List<Medication> GetByFilter(string keyword, int skip, int take, out long total);
        List<Medication> GetByFilterByManager(ObjectId gId, bool isAdminGroup, bool isSystemAdmin, int? status, ObjectId currUserId, string keyword, int skip, int take, out long total);
        List<Medication> GetAllMedication(string keyword, ObjectId groupId, ObjectId userOnlineId);
        Medication GetMedicationById(ObjectId id);
        List<Medication> GetMedicationByIds(List<ObjectId> ids);
        Medication GetMedicationByCode(string code);
        /// <summary>
        /// Returns the id of the stored medication rather than a success flag, unlike the update
        /// and remove methods.
        /// </summary>
        ObjectId AddMedication(Medication medication);
        bool RemoveMedication(ObjectId id);
        bool UpdateMedication(ObjectId id, Medication medication);
        bool UpdateMedicationStatus(ObjectId id, int status);
        void UpdateMedicationUnsignName();
        void UpdateMedicationCode(Medication medication);

        bool CheckExistByName(string name, string content);
        bool RemoveByXung();
    }
}
