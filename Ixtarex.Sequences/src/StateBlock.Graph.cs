using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// A state as a container: the state machines, variables and borders it holds, and what the
    /// loader's flattening of state machines reads and leaves on it.
    /// </summary>
    public partial class StateBlock
    {
        List<StateMachineSequence> stateMachines = new List<StateMachineSequence>();
        List<Block> variablesList = new List<Block>();
        List<Block> bordersList = new List<Block>();

        /// <summary>
        /// The state's name, as <see cref="State"/> holds it.
        /// </summary>
        public string StateName
        {
            get { return State; }
        }

        /// <summary>
        /// The name the state takes once its state machine is flattened into a sequence.
        /// </summary>
        public string convertStateName;

        /// <summary>
        /// A node of the state machine that stands for a state of another one; it is no state itself.
        /// </summary>
        [BlockProperty]
        public bool IsPortal { get; set; }

        /// <summary>
        /// A state proper, as opposed to a portal.
        /// </summary>
        public bool IsState
        {
            get { return !IsPortal; }
        }

        /// <summary>
        /// The name of the sequence the state runs, null when it runs a state machine.
        /// </summary>
        [BlockProperty]
        public string SubSequence { get; set; }

        /// <summary>
        /// The sequence the state runs once converted by <see cref="ConvertToSequence"/>.
        /// </summary>
        public Sequence SequenceBlock { get; set; }

        /// <summary>
        /// The state machine the state runs, null for a state running a sequence or nothing.
        /// </summary>
        public StateMachineSequence StateMachine { get; set; }

        /// <summary>
        /// Every state machine (layer) the state holds.
        /// </summary>
        public List<StateMachineSequence> StateMachines
        {
            get { return stateMachines; }
        }

        /// <summary>
        /// The blocks inside the state its inner graph starts and ends at.
        /// </summary>
        public Block EntryBlock { get; set; }

        public Block ExitBlock { get; set; }

        /// <summary>
        /// The variables declared in the state.
        /// </summary>
        public List<Block> VariablesList
        {
            get { return variablesList; }
        }

        public void AddVariable(Block variable)
        {
            variablesList.Add(variable);
            variable.Owner = this;
        }

        /// <summary>
        /// The frames grouping blocks of the state in the editor; their ports join the blocks framed.
        /// </summary>
        public List<Block> BordersList
        {
            get { return bordersList; }
        }

        public void RemoveBorder(Block border)
        {
            bordersList.Remove(border);
        }

        /// <summary>
        /// Makes the blocks and links inside the state a sequence called <paramref name="name"/>,
        /// which the state then runs.
        /// </summary>
        public void ConvertToSequence(IScriptContext context, string name)
        {
            var sequence = new Sequence(name);

            foreach (Block block in BlocksList)
                sequence.AddBlock(block);

            foreach (Link link in LinksList.Where(l => l.OriginConnection != null && l.DestinationConnection != null).ToArray())
            {
                DeleteChildLink(link);
                sequence.AddLink(link);
            }

            if (context != null)
                sequence.Init(context);

            SequenceBlock = sequence;
        }
    }
}
