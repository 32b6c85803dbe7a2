using System;
using System.Collections.Generic;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System.Timers;
using Newtonsoft.Json.Linq;
using System.Threading;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler
    {
        #region Response
        
        public class ChangePlayerNameResponse : UserInterfaceRequestResponse
        {
            private ResultStatus m_SubStatus;
            public ResultStatus SubStatus
            {
                set { m_SubStatus = value; }
            }

            /// <summary>
            /// The server's answer to the name change: "OK" when it was taken.
            /// </summary>
            public string result { get; set; }

            /// <summary>
            /// The name was taken.
            /// </summary>
            public bool success { get { return result == "OK"; } }

            /// <summary>
            /// The name as the server fixed it.
            /// </summary>
            public string FixedPlayername { get; set; }

            /// <summary>
            /// The request's response this one answers for, null when none.
            /// </summary>
            public UserInterfaceRequestResponse CallingUserInterfaceRequestResponse { get; set; }

            public enum ResultStatus
            {
                /// <summary>
                /// None is the zero value, so a SubStatus that was never assigned reads as None.
                /// </summary>
                None,
                ContainsBadWords,
                ServiceUnreachable
            }
        }

        #endregion Response

        #region OtherClasses
        public class NewScenarioEventArgs : EventArgs
        {
            public LevelType GameModeType;
            public int ScenarioIdx;
            public NewScenarioEventArgs(LevelType type, int scenarioIdx)
            {
                GameModeType = type;
                ScenarioIdx = scenarioIdx;
            }
        }

        public class NewGameModeEventArgs : EventArgs
        {
            public LevelType GameModeType;

            public NewGameModeEventArgs(LevelType type)
            {
                GameModeType = type;
            }
        }

        public class RivalAvailableTimer : System.Timers.Timer
        {

            /// <summary>
            /// The parameter is typed as the base EventArgs, not RivalEventArgs.
            /// </summary>
            public delegate void RivalAvailableEvent(EventArgs args);

            private RivalAvailableEvent m_RivalAvailable;

            private int m_MissionDataIdx;

            /// <summary>
            /// The scenario each pending rival unlocks and its unlock time, keyed by the scenario's
            /// index, as the server sent them.
            /// </summary>
            public Dictionary<string, ScenarioToUnlock> RivalUnlockTimer { get; set; } = new Dictionary<string, ScenarioToUnlock>();

            /// <summary>
            /// The pending rival timers (the same entries as RivalUnlockTimer); cleared when the
            /// progression is unlocked for debugging.
            /// </summary>
            public Dictionary<string, ScenarioToUnlock> Timers
            {
                get { return RivalUnlockTimer; }
            }

            public event RivalAvailableEvent RivalAvailable
            {
                add { m_RivalAvailable += value; }
                remove { m_RivalAvailable -= value; }
            }

            /// <summary>
            /// Each call adds another subscription, so calling it twice raises RivalAvailable twice
            /// per tick. UnregisterEvent removes only one.
            /// </summary>
            public void RegisterEvent()
            {
                Elapsed += RivalAvailableTimer_Elapsed;
            }

            public void UnregisterEvent()
            {
                Elapsed -= RivalAvailableTimer_Elapsed;
            }

            public int MissionDataIdx
            {
                set { m_MissionDataIdx = value; }
            }

            /// <summary>
            /// Logs each pending rival timer: the scenario's index and its unlock time.
            /// </summary>
            public void DebugPrintDetails()
            {
                foreach (KeyValuePair<string, ScenarioToUnlock> timer in RivalUnlockTimer)
                    Ixtarex.Log.Info("Rival timer " + timer.Key + ": unlocks at " + timer.Value.UnlockDateTime);
            }

            private void RivalAvailableTimer_Elapsed(object sender, ElapsedEventArgs e)
            {
                // Copy the delegate first so that a handler removed on another thread between the
                // null check and the call cannot leave a null to invoke. Without a
                // SynchronizingObject, Elapsed runs on a thread-pool thread, not the game thread.
                RivalAvailableEvent handler = m_RivalAvailable;
                if (handler != null)
                {
                    // The index is read at each tick, so a later MissionDataIdx set only affects
                    // the next tick. Subscribers receive EventArgs and must cast it to
                    // RivalEventArgs.
                    handler(new RivalEventArgs(m_MissionDataIdx));
                }
            }
        }

        public class RivalEventArgs : EventArgs
        {
            private int m_MissionDataIdx;
            public RivalEventArgs(int missionDataIdx)
            {
                m_MissionDataIdx = missionDataIdx;
            }
            public int MissionDataIdx
            {
                set { m_MissionDataIdx = value; }
            }
        }

        private class ArenaLoadoutCache
        {
            string m_FedId;
            DateTime m_EndCacheDate;
            GetArenaOpponentLoadoutResult m_Response;
            public string FedId
            {
                set { m_FedId = value; }
            }

            public DateTime EndCacheDate
            {
                set { m_EndCacheDate = value; }
            }

            public GetArenaOpponentLoadoutResult Response
            {
                set { m_Response = value; }
            }
        }
        #endregion OtherClasses
    }

    /// <summary>
    /// The rival progression's unlock data: for each scenario category (its key), which scenarios
    /// the rivals unlock and when. PlayerProfileComponent reads it to find the next rival and to
    /// unlock rivals at a player level.
    /// </summary>
    public static class RivalSystem
    {
        public static Dictionary<string, GenericScenariosToUnlock> ScenariosToUnlockList = new Dictionary<string, GenericScenariosToUnlock>();
    }

    /// <summary>
    /// The unlock state of one category of rival scenarios; raised with NewRivalReceived when a rival
    /// of that category is unlocked.
    /// </summary>
    public class GenericScenariosToUnlock : EventArgs
    {
    }

    /// <summary>
    /// The scenarios a category's rivals unlock (ScenariosToBeUnlocked, in order), the ones already
    /// unlocked, and the player levels that trigger the next unlock.
    /// </summary>
    public class ScenariosToUnlock : GenericScenariosToUnlock
    {
        public List<object> UnlockedScenarios = new List<object>();
        public List<int> TriggerPlayerLevels;
        public List<ScenarioToUnlock> ScenariosToBeUnlocked = new List<ScenarioToUnlock>();
    }

    /// <summary>
    /// One scenario a rival unlocks, and the time (local) it becomes available.
    /// </summary>
    public class ScenarioToUnlock
    {
        public DateTime UnlockDateTime;
        public AllScenarios.Scenario Scenario = new AllScenarios.Scenario();
    }
}
