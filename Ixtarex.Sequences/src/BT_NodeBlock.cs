using Ixtarex.Util;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    public class BT_NodeBlock : ActionBlock
    {
        private string debugName;

        /// <summary>
        /// Writes to name rather than debugName, and also sets the short description to "debugName:
        /// " plus the value.
        /// </summary>
        [BlockProperty]
        [VisibleIf("ShowDebug")]
        public string DebugName { set { name = value; shortDescription = "debugName: " + value;  } }

        [BlockProperty]
        public bool ShowDebug { set { showDebugSet(value); } }

        protected string DefaultName { set { name = value; } }

        protected bool bShowDebug;
        private string defaultName;

        protected virtual void showDebugSet(bool value)
        {
            bShowDebug = value;
        }

        [BlockProperty]
        public string Name { set { if (value != null && !string.IsNullOrEmpty(value) && defaultName!=value) name = value; } }

        // Connections
        protected Ixtarex.Sequences.Connection parentConnection;
        protected Ixtarex.Sequences.Connection outConnection;

        private string name;
        protected string shortDescription;

        public BT_NodeBlock() : base() {}

        /// <summary>
        /// Reports the result to the parent node and stores it under Id + "_FlowResult" (Id 7 gives
        /// "7_FlowResult") in the nearest BehaviorTreeContext. Nothing is stored when result, its
        /// context or that parent context is null.
        /// </summary>
        protected void SetResult(RunResult result, BehaviorTreeFlowResult value)
        {
            if (result != null)
                result.FlowResult = value;

            if (result != null && result.Context != null)
            {
                BehaviorTreeContext context = (BehaviorTreeContext)result.Context.GetParentContextOfType(typeof(BehaviorTreeContext));

                if (context != null)
                    context.Variables[this.Id + "_FlowResult"] = value;
            }
        }
    }
}
