/*
 * Keeps Zalo follower records in MongoDB, keyed by official account id (oa_id) plus follower id,
 * each holding a phone number and whether the follower currently follows. Follow and unfollow both
 * look the pair up first, then either insert a new record or change IsFollow and replace the
 * stored one, so a repeated event for a known pair updates its existing record.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using System.Linq;

namespace DoctorServer.Controllers.Repository
{
    public class ZaloRepository : IZaloRepository
    {
        private readonly DatabaseContext _context;
        private readonly IOptions<AppSettings> _options;
        public ZaloRepository(IOptions<AppSettings> settings)
        {
            _options = settings;
            _context = new DatabaseContext(settings);
        }
        public ZaloFollow GetZaloUserByPhone(string phone)
        {
            // Returns the first record whose phone equals this value exactly, or null when none
            // matches.
            var user = _context.ZaloFollows.AsQueryable().Where(t => t.phone == phone).FirstOrDefault();
            return user;
        }
        public bool UpdateZaloUserPhone(string oa_id, string followerId, string phone)
        {
            var oldData = _context.ZaloFollows.AsQueryable().Where(t => t.oa_id == oa_id && t.follower.id == followerId).FirstOrDefault();
            // When no record exists for this account and follower the phone is dropped, yet the
            // method still returns true.
            if (oldData != null)
            {
                oldData.phone = phone;
                // ReplaceOne writes back the whole loaded document, so only the phone differs from
                // what was stored.
                _context.ZaloFollows.ReplaceOne(t => t.Id == oldData.Id, oldData);
            }
                
            return true;
        }
        public bool ZaloFollow(ZaloFollowRequest request)
        {
            var oldData = _context.ZaloFollows.AsQueryable().Where(t => t.oa_id == request.oa_id && t.follower.id == request.follower.id).FirstOrDefault();
            if (oldData == null)
            {
                ZaloFollow followModel = new ZaloFollow();
                followModel.oa_id = request.oa_id;
                followModel.app_id = request.app_id;
                followModel.user_id_by_app = request.user_id_by_app;
                // The request's follower object is stored as is; its id is what later lookups
                // match on.
                followModel.follower = request.follower;
                followModel.IsFollow = true;
                _context.ZaloFollows.InsertOne(followModel);
            }
            else
            {
                oldData.IsFollow = true;
                _context.ZaloFollows.ReplaceOne(t => t.Id == oldData.Id, oldData);
            }
            return true;
        }
        public bool ZaloUnFollow(ZaloFollowRequest request)
        {
            var oldData = _context.ZaloFollows.AsQueryable().Where(t => t.oa_id == request.oa_id && t.follower.id == request.follower.id).FirstOrDefault();
            if (oldData == null)
            {
                // Unfollowing an unknown pair still inserts a record with IsFollow false, so the
                // state is kept even for a follower never seen following.
                ZaloFollow followModel = new ZaloFollow();
                followModel.oa_id = request.oa_id;
                followModel.app_id = request.app_id;
                followModel.user_id_by_app = request.user_id_by_app;
                followModel.follower = request.follower;
                followModel.IsFollow = false;
                _context.ZaloFollows.InsertOne(followModel);
            }
            else
            {
                oldData.IsFollow = false;
                _context.ZaloFollows.ReplaceOne(t => t.Id == oldData.Id, oldData);
            }
            return true;
        }

    }
}
