using System.Collections.Generic;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// An action block some of whose ports listen to click events: a link into such a port is
    /// not reported as unused, since a click may still take it.
    /// </summary>
    public class TraitBlock : ActionBlock
    {
        HashSet<uint> clickListeningConnections = new HashSet<uint>();

        public void ListenToClickEvent(uint connectionId)
        {
            clickListeningConnections.Add(connectionId);
        }

        public bool IsUnusedLinkListeningToClickEvent(uint connectionId)
        {
            return clickListeningConnections.Contains(connectionId);
        }
    }
}
