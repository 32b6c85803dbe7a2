using System;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// A goal of the fight (kill the enemies, run a rival out of lives, ...). An objective is
    /// completed once, through Done; the fight manager it is given to ends the fight then.
    /// </summary>
    [Scriptable]
    abstract class ObjectiveComponent : Component
    {
        /// <summary>
        /// Raised once, when the objective is done.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// The level's victory rule; found at start.
        /// </summary>
        protected FightManagerComponent FightManager { get; private set; }

        public bool IsDone { get; private set; }

        /// <summary>
        /// True when the objective was reached, false when it failed or was forced forward.
        /// </summary>
        public bool Succeeded { get; private set; }

        /// <summary>
        /// How many faults (members lost) a win of this objective tolerates; set by the level's
        /// template.
        /// </summary>
        public int winFaultTolerance { get; set; }

        public override void OnStart()
        {
            base.OnStart();
            FightManager = World.Root.AllChildren.SelectMany(go => go.GetComponents<FightManagerComponent>()).FirstOrDefault();
        }

        /// <summary>
        /// Completes the objective and tells its listeners; later calls do nothing.
        /// </summary>
        protected void Done(bool success)
        {
            if (IsDone)
                return;

            IsDone = true;
            Succeeded = success;
            Completed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Closes the objective without completing it, as when the fight ended another way.
        /// </summary>
        public void ForceForward()
        {
            IsDone = true;
        }
    }
}
