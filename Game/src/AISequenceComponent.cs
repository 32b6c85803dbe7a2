using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Component("Scripting/AI Sequence", false)]
    class AISequenceComponent : SequenceComponent
    {
        public override string SequencePath
        {
            set
            {
                // The previous handler is dropped first, so a null path leaves no builder. The
                // lambda reads aiType and the keep flags when the sequence is built, not when the
                // path is set.
                OnSequenceBuilt = null;
                if (value != null)
                    OnSequenceBuilt = (go, comp) => comp.AddAISequence(value, aiType, keepInHeadless, keepOnServerOnly);
            }
        }

        /// <summary>
        /// Run with the object and its AI controller once the sequence component has started
        /// (the point where a sequence is built); the path setter puts the AI sequence's handler
        /// here.
        /// </summary>
        System.Action<GameObject, AIControllerComponent> OnSequenceBuilt;

        public override void OnStart()
        {
            base.OnStart();
            OnSequenceBuilt?.Invoke(GameObject, GameObject.GetComponent<AIControllerComponent>());
        }

        public AIType AIType { set { aiType = value; } }
        AIType aiType = AIType.None;

        [System.ComponentModel.Browsable(false)]
        public bool KeepInHeadless { set { keepInHeadless = value; } }

        [System.ComponentModel.Browsable(false)]
        public bool KeepOnServerOnly { set { keepOnServerOnly = value; } }
        bool keepInHeadless = false;
        bool keepOnServerOnly = false;
    }
}
