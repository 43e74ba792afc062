/*
 * Declares storage for video conference rooms: create, fetch by ObjectId, update, list the rooms
 * due for reminders between two DateTime values, and mark one as reminded.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface IVideoConferenceRepository
    {
        VideoConference CreateRoom(VideoConference videoConference);
        VideoConference GetVideoRoom(ObjectId code);
        bool UpdateRoom(VideoConference videoConference);
        List<VideoConference> GetListToReminder(DateTime from, DateTime to);
        bool UpdateToIsReminded(ObjectId id);
    }
}
