using System.Collections.Generic;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// How the lobby reaches a user: the lobby connection (JSON lines, JsonRpc) or the HTTP finder.
    /// </summary>
    public enum TransportType
    {
        Http,
        JsonRpc
    }

    /// <summary>
    /// The transports a message may go through, in order of preference.
    /// </summary>
    public static class TransportPreferences
    {
        public static readonly TransportType[] OnlyHttp = { TransportType.Http };
        public static readonly TransportType[] OnlyJsonRpc = { TransportType.JsonRpc };
    }

    /// <summary>
    /// The action to run once a message has gone out, by the transport it went through.
    /// </summary>
    public class AfterSendActionToTransportTypes : Dictionary<TransportType, BaseServer.ConnectionContext.AfterSendActionDelegate>
    {
        public static AfterSendActionToTransportTypes CreateFor(BaseServer.ConnectionContext.AfterSendActionDelegate action)
        {
            var actions = new AfterSendActionToTransportTypes();
            if (action != null)
            {
                foreach (TransportType transport in System.Enum.GetValues(typeof(TransportType)))
                {
                    actions[transport] = action;
                }
            }
            return actions;
        }
    }
}
