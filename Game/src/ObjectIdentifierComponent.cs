using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Names an object of the level that pings can point at; the name travels with the ping.
    /// </summary>
    [Component("MOBA/Object Identifier")]
    internal class ObjectIdentifierComponent : Component
    {
        /// <summary>
        /// The object's identifier (set by the template).
        /// </summary>
        public string ObjectIdentifier { get; set; }
    }
}
