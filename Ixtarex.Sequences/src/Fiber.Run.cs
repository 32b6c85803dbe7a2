using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Running a fiber: it enters blocks through their flow inputs one after the other, follows
    /// the links of the flow output each block leaves through, and stops when a block is pending,
    /// at a breakpoint, or when nothing is left to run.
    /// </summary>
    public partial class Fiber
    {
        List<Connection> toRun = new List<Connection>();
        bool passBreakpoint;
        bool stepping;
        bool resuming;
        System.Threading.WaitHandle waitHandle;

        /// <summary>
        /// Queues the start: a flow input is run as it is, an output hands on to what its links reach.
        /// </summary>
        void Start(Connection startConnection)
        {
            toRun.Clear();
            passBreakpoint = false;
            stepping = false;
            resuming = false;
            waitHandle = null;

            if (startConnection.Type == ConnectionType.FlowInput)
                toRun.Add(startConnection);
            else
                Follow(startConnection);
        }

        /// <summary>
        /// Runs until the fiber ends, a block is pending or a breakpoint stops it.
        /// </summary>
        public FiberResult Run()
        {
            while (toRun.Count > 0)
            {
                Connection input = toRun[0];
                Block block = input.Block;

                if (!passBreakpoint && (stepping || HasBreakpoint(block)))
                {
                    stepping = false;
                    Sequence.DebugContext.OnBreak(InstanceName, block.Id);
                    return FiberResult.Breakpoint;
                }
                passBreakpoint = false;
                toRun.RemoveAt(0);

                RunResult result = new RunResult(null) { Context = this };
                ActionBlock action = block as ActionBlock;
                if (resuming && waitHandle != null)
                {
                    // A block waiting on a handle is done once the handle is set.
                    if (waitHandle.WaitOne(0))
                        waitHandle = null;
                    else
                        result.setPending();
                }
                else if (action != null && resuming)
                    action.Resume(input, this, result);
                else if (action != null)
                    action.Run(input, this, result);
                LastResult = result;

                // A pending block stays first and is resumed on the next run.
                resuming = !result.Completed;
                if (resuming)
                {
                    waitHandle = result.WaitHandle ?? waitHandle;
                    toRun.Insert(0, input);
                    return FiberResult.Pending;
                }

                if (result.Terminated || block is EndBlock)
                {
                    toRun.Clear();
                    break;
                }

                // Behaviour-tree nodes run their children themselves; other blocks go on through
                // their first flow output unless they name another.
                Connection next = result.NextConnection ?? result.Out.FirstOrDefault() ?? result.Default.FirstOrDefault();
                if (next == null && result.FlowResult == BehaviorTreeFlowResult.Undefined)
                    next = block.OutConnections.FirstOrDefault(c => c.Type == ConnectionType.FlowOutput);

                foreach (Connection other in block.OutConnections.Where(c => c != next && (c.Type == ConnectionType.FlowOutput || c.Type == ConnectionType.EventOutput)))
                {
                    foreach (Link link in other.LinksList.Where(l => l.Source == other))
                        Sequence.DebugContext.OnLinkUnused(link, this);
                }

                if (next != null)
                    Follow(next);
            }
            return FiberResult.Completed;
        }

        /// <summary>
        /// Queues, in front of what is pending, the flow inputs the links of an output reach,
        /// lower link priority first.
        /// </summary>
        void Follow(Connection output)
        {
            int index = 0;
            foreach (Link link in output.LinksList.Where(l => l.Source == output).OrderBy(l => l.Priority).ToList())
            {
                Sequence.DebugContext.OnLinkUsed(link, this);
                if (link.Target.Type == ConnectionType.FlowInput)
                    toRun.Insert(index++, link.Target);
            }
        }

        bool HasBreakpoint(Block block)
        {
            return Sequence.DebugContext.BreakpointList.Any(b => b.Enabled && b.BlockId == block.Id);
        }

        /// <summary>
        /// Goes on from the breakpoint the fiber stopped at; call <see cref="Run"/> next.
        /// </summary>
        public void Continue()
        {
            passBreakpoint = true;
            stepping = false;
        }

        /// <summary>
        /// Runs the block the fiber stopped at and stops again before the next one; call
        /// <see cref="Run"/> next.
        /// </summary>
        public void Step()
        {
            passBreakpoint = true;
            stepping = true;
        }

        /// <summary>
        /// What the last block run left.
        /// </summary>
        public RunResult LastResult { get; private set; }

        /// <summary>
        /// The name the debugger knows the running instance by.
        /// </summary>
        string InstanceName
        {
            get
            {
                string name;
                if (parentContext != null && Sequence.DebugContext.ScriptContexts.TryGetValue(parentContext, out name))
                    return name;
                return parentContext != null ? parentContext.ToString() : null;
            }
        }
    }
}
