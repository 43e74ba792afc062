/*
 * Declares follow, unfollow and phone-update operations for ZaloFollow records, plus a lookup of a
 * record by phone.
 */
using DoctorServer.Models;
using DoctorServer.Models.Request;

namespace DoctorServer.Controllers.Interface
{
    public interface IZaloRepository
    {
        bool ZaloFollow(ZaloFollowRequest request);

        bool ZaloUnFollow(ZaloFollowRequest request);

        bool UpdateZaloUserPhone(string oa_id, string followerId, string phone);

        ZaloFollow GetZaloUserByPhone(string phone);
    }
}
