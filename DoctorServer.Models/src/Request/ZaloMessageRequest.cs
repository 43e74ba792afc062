/*
 * Message-event payload from Zalo, with sender and recipient typed as ZaloUser, content as a
 * ZaloMessage, and event_name, app_id, user_id_by_app and reorder_id as strings. timestamp stays
 * text, so any time arithmetic must parse it first.
 */
namespace DoctorServer.Models.Request
{
    public class ZaloMessageRequest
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

        public ZaloUser sender
        {
            get;
            set;
        }

        public ZaloUser recipient
        {
            get;
            set;
        }

        public ZaloMessage message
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

        public string reorder_id
        {
            get;
            set;
        }
    }
}
