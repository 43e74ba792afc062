using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace DoctorServer.Controllers.Repository
{
    /// <summary>
    /// Per-user notifications over the Notifications collection. Lists are paged newest first by
    /// DateLog, and total counts every match before Skip and Take. Reading a notification only
    /// flips Viewed and IsNew; nothing is ever deleted here.
    /// </summary>
    public class NotificationRepository : INotificationRepository
    {
        private readonly DatabaseContext _context;
        /// <summary>
        /// Builds the context from injected AppSettings instead of the configuration file.
        /// </summary>
        public NotificationRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }
        /// <summary>
        /// Reads MongoConnectionString and MongoDatabase from app settings, as the webhook queue
        /// service does. Both keys must be present, because ToString is called on the looked-up
        /// value.
        /// </summary>
        public NotificationRepository()
        {
            _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), ConfigurationManager.AppSettings["MongoDatabase"].ToString());
        }

        /// <summary>
        /// Stores a new notification. A DateLog left at its default is set to now, and an unviewed
        /// notification is marked IsNew. Returns false, after logging, when the insert fails, so a
        /// failed notification does not stop the caller's own work.
        /// </summary>
        public bool InsertNotification(Notification notification)
        {
            if (notification == null)
            {
                return false;
            }
            try
            {
                if (notification.DateLog == default(DateTime))
                {
                    notification.DateLog = DateTime.Now;
                }
                if (!notification.Viewed)
                {
                    notification.IsNew = true;
                }
                _context.Notifications.InsertOne(notification);
                return true;
            }
            catch (Exception ex)
            {
                log4net.ILog logger = log4net.LogManager.GetLogger(typeof(NotificationRepository));
                logger.Fatal(ex);
                return false;
            }
        }

        /// <summary>
        /// One page of the user's notifications of a single type, newest first.
        /// </summary>
        public List<Notification> GetNotificationByUserId(ObjectId doctorId, NotificationType type, int skip, int take, out long total)
        {
            var query = _context.Notifications.AsQueryable().Where(t => t.UserId == doctorId && t.Type == type);
            total = query.Count();
            return query.OrderByDescending(t => t.DateLog).Skip(skip).Take(take).ToList();
        }

        /// <summary>
        /// One page of the user's notifications, newest first. A null isViewed returns viewed and
        /// unviewed ones alike; otherwise only those whose Viewed equals it.
        /// </summary>
        public List<Notification> GetNotificationByUserId(ObjectId userId, bool? isViewed, int skip, int take, out long total)
        {
            var query = _context.Notifications.AsQueryable().Where(t => t.UserId == userId);
            if (isViewed.HasValue)
            {
                var viewed = isViewed.Value;
                query = query.Where(t => t.Viewed == viewed);
            }
            total = query.Count();
            return query.OrderByDescending(t => t.DateLog).Skip(skip).Take(take).ToList();
        }

        /// <summary>
        /// One page of the user's notifications whose DateLog lies between fromDate and toDate,
        /// both inclusive, newest first.
        /// </summary>
        public List<Notification> GetNotificationByUserId(ObjectId userId, DateTime fromDate, DateTime toDate, int skip, int take, out long total)
        {
            var query = _context.Notifications.AsQueryable().Where(t => t.UserId == userId && t.DateLog >= fromDate && t.DateLog <= toDate);
            total = query.Count();
            return query.OrderByDescending(t => t.DateLog).Skip(skip).Take(take).ToList();
        }

        /// <summary>
        /// Returns null when no notification has this id.
        /// </summary>
        public Notification GetNotificationById(ObjectId Id)
        {
            return _context.Notifications.AsQueryable().Where(t => t.Id == Id).FirstOrDefault();
        }

        /// <summary>
        /// Overwrites every listed field with the caller's value and stamps ModifiedDate, so the
        /// caller must pass the full notification. UserId and CreatedDate are left unchanged.
        /// Returns false when no notification has the id.
        /// </summary>
        public bool UpdateNotification(Notification notification)
        {
            try
            {
                var update = Builders<Notification>.Update
                    .Set(t => t.Type, notification.Type)
                    .Set(t => t.ReferenceInfo, notification.ReferenceInfo)
                    .Set(t => t.ReferenceName, notification.ReferenceName)
                    .Set(t => t.ImageLink, notification.ImageLink)
                    .Set(t => t.Link, notification.Link)
                    .Set(t => t.ContentHtml, notification.ContentHtml)
                    .Set(t => t.ActionHtml, notification.ActionHtml)
                    .Set(t => t.Viewed, notification.Viewed)
                    .Set(t => t.IsNew, notification.IsNew)
                    .Set(t => t.DateLog, notification.DateLog)
                    .Set(t => t.ModifiedDate, DateTime.Now);
                var result = _context.Notifications.UpdateOne(t => t.Id == notification.Id, update);
                return result.MatchedCount > 0;
            }
            catch (Exception ex)
            {
                log4net.ILog logger = log4net.LogManager.GetLogger(typeof(NotificationRepository));
                logger.Fatal(ex);
                throw;
            }
        }

        /// <summary>
        /// Number of the user's notifications whose Viewed equals isViewed; false gives the unread
        /// count.
        /// </summary>
        public long CountNotificationByUserId(ObjectId userId, bool isViewed)
        {
            return _context.Notifications.CountDocuments(t => t.UserId == userId && t.Viewed == isViewed);
        }

        /// <summary>
        /// Like the date-range GetNotificationByUserId, also filtered by type given as the int
        /// value of NotificationType. A negative type means no type filter.
        /// </summary>
        public List<Notification> GetNotificationByUserIdAnDate(ObjectId doctorId, int type, DateTime fromDate, DateTime toDate, int skip, int take, out long total)
        {
            var query = _context.Notifications.AsQueryable().Where(t => t.UserId == doctorId && t.DateLog >= fromDate && t.DateLog <= toDate);
            if (type >= 0)
            {
                var notificationType = (NotificationType)type;
                query = query.Where(t => t.Type == notificationType);
            }
            total = query.Count();
            return query.OrderByDescending(t => t.DateLog).Skip(skip).Take(take).ToList();
        }

        /// <summary>
        /// Marks every unviewed notification of the user as viewed and no longer new, in one
        /// update. Returns true also when there was nothing to mark.
        /// </summary>
        public bool ReadAllNotification(ObjectId userId)
        {
            try
            {
                var update = Builders<Notification>.Update
                    .Set(t => t.Viewed, true)
                    .Set(t => t.IsNew, false)
                    .Set(t => t.ModifiedDate, DateTime.Now);
                _context.Notifications.UpdateMany(t => t.UserId == userId && (t.Viewed == false || t.IsNew == true), update);
            }
            catch (Exception ex)
            {
                log4net.ILog logger = log4net.LogManager.GetLogger(typeof(NotificationRepository));
                logger.Fatal(ex);
                throw;
            }
            return true;
        }
    }
}
