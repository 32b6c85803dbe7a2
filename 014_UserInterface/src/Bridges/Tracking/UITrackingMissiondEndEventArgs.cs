using System.Runtime.CompilerServices;
using Game;

namespace UserInterface.Bridges.Tracking
{
    /// <summary>
    /// Level type and time for mission-end tracking.
    /// </summary>
    public class UITrackingMissiondEndEventArgs
    {
        private LevelType _levelType;

        /// <summary>
        /// Time can be set from outside but read only inside this class.
        /// </summary>
        public Ixtarex.Engine.Time Time { set; private get; }
        public LevelType LevelType
        {
            set { _levelType = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UITrackingMissiondEndEventArgs()
        {
        }
    }
}
