using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// Why the running round was lost: its timer finished or the player forfeited (None while the
    /// round goes on). The guild-war spawners clear it before each wake-up and set Forfeit when the
    /// player gives up; the level's scripts set TimerFinished.
    /// </summary>
    [Scriptable]
    [Component("Gameplay/Round Defeat", false)]
    public class RoundDefeatComponent : Component
    {
        public enum DefeatReasonEnum
        {
            None,
            TimerFinished,
            Forfeit,
        }

        [Scriptable]
        public DefeatReasonEnum DefeatReason { get; set; }

        public void ResetDefeatReason()
        {
            DefeatReason = DefeatReasonEnum.None;
        }
    }
}
