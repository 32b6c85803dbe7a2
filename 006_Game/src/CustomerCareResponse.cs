using Ixtarex.Logs;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;


namespace Game
{
    /// <summary>
    /// Both properties are set-only, so values cannot be read back through them.
    /// </summary>
    public class CustomerCareResponse : UserInterfaceRequestResponse
    {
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
            set
            {
                jresult = value;
            }
        }

        public CustomerCareResponse()
        {
            Ixtarex.Log.Debug("CUSTOMERCARERESPONSE CONSTRUCTOR!!");
        }
    }
}
