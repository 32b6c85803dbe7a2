using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// Every property is set-only. Status, Rated and the other values are stored unchecked.
    /// </summary>
    public class CustomerCareTicket
    {

        private int ticketid;
        public int TicketID {
            get
            {
                return ticketid;
            }
            set
            {
                ticketid = value;
            }
        }

        /// <summary>
        /// The portal's ticket id ("tid"), kept as this device's local id for it, as the component's parser keeps it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("tid")]
        private JToken Tid { set { ticketid = LocalStorageManager.singletonInstance.AddOrGetLocalId(value); } }

        private string ticketmask;
        public string TicketMask
        {
            get
            {
                return ticketmask;
            }
            set
            {
                ticketmask = value;
            }
        }

        private string title;
        public string Title
        {
            set
            {
                title = value;
            }
        }

        /// <summary>
        /// Null until assigned; the constructor does not create it.
        /// </summary>
        public List<CustomerCareMessage> MessageList;

        private int status;
        public int Status
        {
            set
            {
                status = value;
            }
        }

        private DateTime datetime;
        public DateTime DateTime
        {
            set
            {
                datetime = value;
            }
        }

        private string type;
        public string Type
        {
            set
            {
                type = value;
            }
        }

        private bool read;
        public bool Read
        {
            set
            {
                read = value;
            }
        }

        private int rated;
        public int Rated
        {
            set
            {
                rated = value;
            }
        }


        /// <summary>
        /// The ticket's values as the portal's ticket list gives them.
        /// </summary>
        public JToken createtime;
        public JToken modifytime;
        public JToken problem;
        public JToken category;
        public JToken star;

        /// <summary>
        /// The ticket's messages as the portal's ticket list gives them; null when it gives none.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("messages")]
        public List<CustomerCareMsg> Comments;

        /// <summary>
        /// The portal's category of the ticket (0 when it gives none).
        /// </summary>
        public int Category
        {
            get
            {
                return category != null && category.Type == JTokenType.Integer ? (int)category : 0;
            }
        }

        public CustomerCareTicket()
        {

        }
    }
}
