/*
 * Declares the contract for visit master notes. The writes and the patient and full-list reads
 * return Tasks to await, while lookup by id or visit id is synchronous. The text search returns
 * scored visit results paged by skip and take.
 */
using DoctorServer.Models;
using DoctorServer.Models.Response;
using MongoDB.Bson;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DoctorServer.Controllers.Interface
{
    public interface IVisitMasterNoteRepository
    {
        Task<bool> AddNote(VisitMasterNote note);
        Task<bool> UpdateNote(VisitMasterNote note);
        Task<bool> DeleteNote(VisitMasterNote note);
        Task<List<VisitMasterNote>> GetNoteByPatientId(ObjectId PatientId, ObjectId DoctorId, List<ObjectId> VisitIds);
        Task<List<VisitMasterNote>> GetAll();
        VisitMasterNote GetById(ObjectId id);
        List<VisitMasterNote> GetByVisitId(ObjectId id);
        Task<List<SearchScoreResponse>> GetVisitByMasterNoteText(string keyword, int score, int skip, int take);
    }
}
