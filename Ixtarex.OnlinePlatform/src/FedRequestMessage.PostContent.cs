using System.Net.Http;

namespace Ixtarex.OnlinePlatform
{
    public partial class FedRequestMessage
    {
        /// <summary>
        /// What the request posts: its content.
        /// </summary>
        public HttpContent PostContent
        {
            get { return Content; }
        }
    }
}
