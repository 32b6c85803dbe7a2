using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// One message of a customer care ticket, with its values as the portal's ticket list gives
    /// them.
    /// </summary>
    public class CustomerCareMsg
    {
        public JToken createTime;
        [Newtonsoft.Json.JsonProperty("msg")]
        public JToken message;
        public JToken date;
        public JToken category;
    }
}
