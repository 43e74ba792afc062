/*
 * Declares doctor lookup by ObjectId, returning either a User or a Doctor model.
 */
using MongoDB.Bson;
using DoctorServer.Models;

namespace DoctorServer.Controllers.Interface
{
    public interface IDoctorRepository
    {
        User GetDoctorById(ObjectId objectId);

        Doctor GetDoctorModelById(ObjectId objectId);
    }
}
