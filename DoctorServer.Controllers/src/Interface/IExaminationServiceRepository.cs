/*
 * Declares storage of ExaminationService records scoped by group, with a paged query that reports
 * its total via out int.
 */
using MongoDB.Bson;
using System.Collections.Generic;
using DoctorServer.Models;

namespace DoctorServer.Controllers.Interface
{
    public interface IExaminationServiceRepository
    {
        void Add(ExaminationService examinationService);

        bool Update(ExaminationService examinationService);

        List<ExaminationService> GetByQuery(string keyword, string code, ObjectId groupId, int take, int skip, int status, out int total);

        ExaminationService GetById(ObjectId objectId);

        /// <summary>
        /// These return an int, not a record, for a name or code within a group. The GetByCode
        /// overload without the first ObjectId returns the record itself.
        /// </summary>
        int GetByName(ObjectId objectId, ObjectId groupId, string name);

        int GetByCode(ObjectId objectId, ObjectId groupId, string code);

        ExaminationService GetByCode(ObjectId groupId, string code);

        bool Delete(ExaminationService examinationService);
    }
}
