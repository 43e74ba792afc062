/*
 * Holds only the shared Zalo event fields, event_name, app_id, timestamp and user_id_by_app, all
 * strings, with no sender, follower or message.
 */
namespace DoctorServer.Models.Request
{
    public class ZaloRequest
    {
        public string event_name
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

        public string user_id_by_app
        {
            get;
            set;
        }
    }
}
