namespace Ixtarex.Sequences
{
    /// <summary>
    /// What a script's owner offers its event blocks: the objects that raise events, by instance name.
    /// </summary>
    public interface EventManager
    {
        /// <summary>
        /// The instance of that name, null when there is none.
        /// </summary>
        object this[InstanceField instanceName] { get; }

        /// <summary>
        /// The name of the parameter a called method is triggered through; it gets no port.
        /// </summary>
        public const string TriggerConnectionText = "trigger";

        /// <summary>
        /// Event arguments that want to know when the event block has handed their event on.
        /// </summary>
        public interface ICoveredEvent
        {
            void BlockCallback();
        }
    }
}
