/*
 * Holds a user-interface request result together with raw customer-care ticket JSON and a parsed
 * token. IsSuccessful reads the inherited Status. CustomerCareTickets parses the stored string on
 * every read and yields null for empty text, malformed JSON or any JSON value that is not an
 * array.
 */
using Ixtarex.Logs;
using Ixtarex.Engine;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Game
{
    public class CustomerCareResponse : UserInterfaceRequestResponse
    {
        /// <summary>
        /// Can only be set from outside; CustomerCareTickets is its only reader.
        /// </summary>
        private string customerCareTicketData;
        public string CustomerCareTicketData
        {
            set
            {
                customerCareTicketData = value;
            }
        }

        private JToken jresult;
        public JToken JResult
        {
            get
            {
                return jresult;
            }
            set
            {
                jresult = value;
            }
        }

        /// <summary>
        /// The request succeeded (Status Success).
        /// </summary>
        public bool IsSuccessful
        {
            get
            {
                return Status == RequestStatus.Success;
            }
        }

        /// <summary>
        /// The tickets of the ticket data when it is a list of tickets; null otherwise.
        /// </summary>
        public List<CustomerCareTicket> CustomerCareTickets
        {
            get
            {
                JArray list = null;
                try
                {
                    // The parse runs on each read, so two reads return two separate lists.
                    list = string.IsNullOrEmpty(customerCareTicketData) ? null : JToken.Parse(customerCareTicketData) as JArray;
                }
                catch (JsonReaderException)
                {
                }
                return list != null ? list.ToObject<List<CustomerCareTicket>>() : null;
            }
        }

        public CustomerCareResponse()
        {
            Ixtarex.Log.Debug("CUSTOMERCARERESPONSE CONSTRUCTOR!!");
        }
    }
}
