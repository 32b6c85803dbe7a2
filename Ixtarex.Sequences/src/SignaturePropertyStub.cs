namespace Ixtarex.Sequences
{
    /// <summary>
    /// A script event's signature as a node's property holds it: the port of the method raising it.
    /// </summary>
    public class SignaturePropertyStub
    {
        public Connection EventMethod1 { get; set; }
    }

    /// <summary>
    /// A script event's signature kept with the event's name and the port it is sent through.
    /// </summary>
    public class CachedScriptEventSignatureProperty : SignaturePropertyStub
    {
        public string EventName { get; set; }

        public Connection EventMethod { get; set; }
    }
}
