/*
 * A request handler that holds form parameters and turns them into a UTF-8 POST body each time
 * RequestData is read.
 */
using System.Text;

namespace Ixtarex.Util {
    public class POSTRequestHandler : RequestHandler {
        public MoreWebClient.Parameters Parameters { set; private get; }
        public byte[] RequestData { get { return Encoding.UTF8.GetBytes(Parameters.EncodedString); } }
    }
}
