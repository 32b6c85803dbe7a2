/*
 * Holds a finished mission's figures for tracking. Deaths, kills, duration, entry point,
 * pre/post-game flags, result and checkpoint are plain get/set properties. Time and LevelType can
 * be assigned from outside, but only this class can read them.
 */
using System.Runtime.CompilerServices;
using Game;

namespace UserInterface.Bridges.Tracking
{
    public class UITrackingMissiondEndEventArgs
    {
        private LevelType _levelType;

        /// <summary>
        /// The getter is private, so outside code can assign a Time but cannot read it back through
        /// this property.
        /// </summary>
        public Ixtarex.Engine.Time Time { set; private get; }
        public LevelType LevelType
        {
            set { _levelType = value; }
        }

        /// <summary>
        /// The mission's end as TrackingBridge.DispatchEndMission reports it.
        /// </summary>
        public int Deaths { get; set; }
        public float Duration { get; set; }
        public string EntryPoint { get; set; }
        public string EntryPointType { get; set; }
        public int Kills { get; set; }
        public bool PostGame { get; set; }
        public bool PreGame { get; set; }
        public string TouchId { get; set; }
        public int MatchResult { get; set; }
        public int PassedCheckpoint { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UITrackingMissiondEndEventArgs()
        {
        }
    }
}
