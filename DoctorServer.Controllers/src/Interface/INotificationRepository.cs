/*
 * Declares storage of Notification records per user: insertion, single reads and updates. Several
 * GetNotificationByUserId overloads page with skip and take and return the overall count through
 * an out parameter, filtering by type, viewed state or a date range.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson;
using DoctorServer.Models;
namespace DoctorServer.Controllers.Interface
{
    public interface INotificationRepository
    {
        bool InsertNotification(Notification notification);
        List<Notification> GetNotificationByUserId(ObjectId doctorId, NotificationType type, int skip, int take, out long total);
        List<Notification> GetNotificationByUserId(ObjectId userId, bool? isViewed, int skip, int take, out long total);
        List<Notification> GetNotificationByUserId(ObjectId userId, DateTime fromDate, DateTime toDate, int skip, int take, out long total);
        Notification GetNotificationById(ObjectId Id);
        bool UpdateNotification(Notification notification);
        long CountNotificationByUserId(ObjectId userId, bool isViewed);
        List<Notification> GetNotificationByUserIdAnDate(ObjectId doctorId, int type, DateTime fromDate, DateTime toDate, int skip, int take, out long total);

        /// <summary>
        /// Takes only a user id, unlike UpdateNotification, which takes a whole record.
        /// </summary>
        bool ReadAllNotification(ObjectId userId);

    }
}
