/*
 * Declares add, update, remove, single lookup and full listing of ROS records keyed by ObjectId,
 * with void writes.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System.Collections.Generic;
namespace DoctorServer.Controllers.Interface
{
    public interface IROSRepository
    {
        void AddROS(ROS ros);
        void UpdateROS(ROS ros);
        void RemoveROS(ObjectId id);
        ROS GetROSById(ObjectId id);
        List<ROS> GetAll();

    }
}
