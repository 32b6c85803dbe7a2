// Part of the DeltaDNA SDK stand-in (see DDNA.cs).
using System.Collections.Generic;

namespace Ixtarex.DeltaDNA
{
    /// <summary>Static shortcuts onto the SDK's instance.</summary>
    public static class DeltaDNASdk
    {
        /// <summary>Records a named event with its parameters; nothing happens before an instance exists.</summary>
        public static void SendEvent(string eventName, Dictionary<string, object> parameters)
        {
            if (DDNA.Instance == null)
                return;
            DDNA.Instance.RecordEvent(new GameEvent(eventName).AddParams(parameters));
        }
    }

    /// <summary>Sends the SDK's transaction events for the store.</summary>
    public class DDNASDKDecorator
    {
        /// <summary>Records the transaction event of a purchase by its id.</summary>
        public void SendGameTransaction(string transactionId)
        {
            DDNA.Instance?.RecordEvent(new GameEvent("transaction").AddParam("transactionID", transactionId));
        }
    }
}
