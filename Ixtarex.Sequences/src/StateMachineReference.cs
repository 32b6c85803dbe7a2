using System.Linq;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// A state machine the state runs by name, read from a sequence file when it is expanded.
    /// </summary>
    [SequenceBlock("State machine reference", "State machine")]
    public class StateMachineReference : StateMachineSequence
    {
        bool expanded;

        /// <summary>
        /// The name of the sequence holding the machine.
        /// </summary>
        [BlockProperty]
        public string Reference { get; set; }

        /// <summary>
        /// The file holding it; null looks it up by name alone.
        /// </summary>
        [BlockProperty]
        public string File { get; set; }

        /// <summary>
        /// The name of the state the machine starts in, possibly written "$name"; its entry
        /// state's when none is given.
        /// </summary>
        [BlockProperty]
        public string DefaultState { get; set; }

        /// <summary>
        /// Reads the machine referred to and takes its blocks and links in, once. The states
        /// are named after the state they are expanded in ("parent.state") from then on.
        /// </summary>
        public void ExpandStateMachineReference(IScriptContext context, string parentState = "")
        {
            if (expanded)
                return;

            Sequence sequence = File == null ? SequenceLoader.LoadSequence(Reference) : SequenceLoader.LoadSequence(File, Reference);
            var links = sequence.Links.ToList();

            foreach (Block block in sequence.Blocks.ToList())
            {
                AddBlock(block);
                block.LoadedIn = sequence.FilePath;
            }

            foreach (Link link in links)
                AddLink(link);

            EntryBlock = sequence.EntryState;
            if (DefaultState == null && EntryBlock != null)
                DefaultState = EntryBlock.StateName;

            foreach (StateBlock state in StatesList)
                state.convertStateName = parentState != "" ? parentState + "." + state.StateName : state.StateName;

            expanded = true;
        }
    }
}
