/*
 * Declares Disease lookups by id, code or keyword, where the keyword search returns dynamic items,
 * plus a bulk UpdateNameNonUnicode operation.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface IDiseaseRepository
    {
        List<dynamic> GetListDisease(string Keyword);

        List<Disease> GetAll();

        Disease GetById(ObjectId id);

        Disease GetByCode(string Code);

        bool UpdateNameNonUnicode();
    }
}
