using System;
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks
{
    /// <summary>
    /// A block that sends the ticket out of the connection matching the current combo power
    /// </summary>
    [SequenceBlock("Combo Switch", "Skills")]
    public class SkillComboSwitchBlock : ActionBlock
    {        
        /// <summary>
        /// Number of output ports; OnCountChanged creates them.
        /// </summary>
        int count;

        EventHandler<EventArgs> countChanged;
        SkillComboComponent skillCombo;

        Connection inConnection;
        IEnumerable<Connection> outConnections;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public SkillComboSwitchBlock()
        {
            this.CountChanged += IncrementalSwitchBlock_Changed;
        }

        /// <summary>
        /// Forwards a block change to OnCountChanged so the ports follow Count.
        /// </summary>
        private void IncrementalSwitchBlock_Changed(object sender, EventArgs e)
        {
            this.OnCountChanged();
        }

        /// <summary>
        /// When the block is changed, we must update the connection endpoints
        /// </summary>
        protected virtual void OnCountChanged()
        {
            // remove the old connection endpoints
            if (inConnection != null)
            {
                // Old ports are removed before new ones are added, so no stale port stays on the
                // block.
                RemoveConnection(inConnection);
                inConnection = null;
            }

            if (outConnections != null)
            {
                foreach (Connection connection in outConnections)
                {
                    RemoveConnection(connection);
                }

                outConnections = null;
            }

            // create new connection endpoints
            inConnection = new Connection("");
            AddConnection(inConnection);

            List<Connection> connections = new List<Connection>();
            for (int i = 0; i < Count; ++i)
            {
                // Names are 1-based: a Count of 3 gives "Output State 1" to "Output State 3".
                Connection connection = new Connection("Output State " + (i + 1), this);
                connections.Add(connection);
                AddConnection(connection);
            }

            outConnections = connections;
        }

        /// <summary>
        /// Block initialization
        /// </summary>
        public override void Init()
        {
            base.Init();
        }

        public override void Init(IScriptContext context)
        {
            base.Init(context);

            // The combo component comes from the context owner, not from the skill sequence.
            skillCombo = context.GetScriptOwner().GetGameObjectComponent(typeof(SkillComboComponent).Name) as SkillComboComponent;
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // CurrentPower is a 0-based index, so power 0 goes to "Output State 1" and power 2 to
            // "Output State 3". A power outside 0..Count-1 makes ElementAt throw. Other inputs set
            // no next block.
            if (input == inConnection)
            {
                // input connection: go to the output matching the current combo power
                result.NextConnection = this.outConnections.ElementAt(skillCombo.CurrentComboValue);
            }
        }
        
        /// <summary>
        /// Gets/Sets the count number specifying the number of output connections to be created
        /// </summary>
        [BlockProperty]
        public int Count
        {
            get
            {
                return count;
            }
            set
            {
                // Stores the value and raises CountChanged; the ports change when OnCountChanged runs.
                count = value;
                EventHandler<EventArgs> handler = countChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }
    
        /// <summary>
        /// Event triggered when the count number is changed
        /// </summary>
        public event EventHandler<EventArgs> CountChanged
        {
            add
            {
                countChanged += value;
            }
            remove
            {
                countChanged -= value;
            }
        }
    }
}
