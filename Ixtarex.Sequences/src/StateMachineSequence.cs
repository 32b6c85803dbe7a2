using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// A state machine written inside the state that runs it: its states and the blocks between
    /// them are the blocks it holds.
    /// </summary>
    [SequenceBlock("State machine", "State machine")]
    public class StateMachineSequence : Block
    {
        /// <summary>
        /// The machine whose blocks the state runs: this one.
        /// </summary>
        public StateMachineSequence StateMachine
        {
            get { return this; }
        }

        /// <summary>
        /// The states (and portals) among the blocks, in the order they were added.
        /// </summary>
        public List<StateBlock> StatesList
        {
            get { return BlocksList.OfType<StateBlock>().ToList(); }
        }

        /// <summary>
        /// The state the machine starts in.
        /// </summary>
        public StateBlock EntryBlock { get; set; }
    }
}
