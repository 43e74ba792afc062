/*
 * Declares create, update, remove and lookup operations for Modality records keyed by MongoDB
 * ObjectId; each write returns void, so no success flag comes back.
 */
using DoctorServer.Models;
using System.Collections.Generic;
namespace DoctorServer.Controllers.Interface
{
    public interface IModalityRepository
    {
        void AddModality(Modality ros);
        void UpdateModality(Modality ros);
        void RemoveModality(MongoDB.Bson.ObjectId id);
        Modality GetModalityById(MongoDB.Bson.ObjectId id);
        List<Modality> GetAll();

    }
}
