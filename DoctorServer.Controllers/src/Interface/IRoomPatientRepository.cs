/*
 * Declares rooms within a group and their membership. Creating and renaming a room records the
 * acting user's id and name, and patients and doctors are added or removed by id. MovePatient
 * takes both the current and the destination room, and CheckByName looks a room up by name within
 * a group.
 */
using System.Collections.Generic;
using DoctorServer.Models;
using MongoDB.Bson;


namespace DoctorServer.Controllers.Interface
{
    public interface IRoomPatientRepository
    {
        bool AddRoom(string roomName, ObjectId groupId, ObjectId createdBy, string createdByUserName);
        bool UpdateRoom(ObjectId id, string roomName, ObjectId groupId, ObjectId modifiedBy, string modifiedByUserName);
        RoomPatient GetById(ObjectId roomId);
        List<RoomPatient> GetListRoom(ObjectId groupId);
        bool AddPatient(ObjectId patientId, ObjectId roomId);
        bool RemovePatient(ObjectId patientId, ObjectId roomId);
        bool MovePatient(ObjectId patientId, ObjectId currentRoomId, ObjectId destinationRoomId);
        bool AddDoctor(ObjectId userId, ObjectId roomId);
        bool RemoveDoctor(ObjectId userId, ObjectId roomId);
        RoomPatient CheckByName(ObjectId groupId, string name);

    }
}
