/*
 * Follow-event payload from Zalo, with follower typed as ZaloUser. The property names are written
 * as lower-case snake_case keys, so binding depends on them as spelled, and timestamp stays a
 * string.
 */
namespace DoctorServer.Models.Request
{
    public class ZaloFollowRequest
    {
        public string oa_id
        {
            get;
            set;
        }

        public ZaloUser follower
        {
            get;
            set;
        }

        public string user_id_by_app
        {
            get;
            set;
        }

        public string event_name
        {
            get;
            set;
        }

        public string source
        {
            get;
            set;
        }

        public string app_id
        {
            get;
            set;
        }

        public string timestamp
        {
            get;
            set;
        }
    }
}
