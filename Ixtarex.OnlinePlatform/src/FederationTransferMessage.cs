using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// The body of the federation's transfer-code requests and of their replies.
    /// </summary>
    public class FederationTransferMessage
    {
        public string transfer_code;

        public bool success;

        public string code;

        public Dictionary<string, string> user;
    }
}
