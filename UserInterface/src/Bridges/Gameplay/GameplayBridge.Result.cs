using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine;

namespace UserInterface.Bridges.Gameplay
{
    /// <summary>
    /// The fight's end as the result screens reach it: the mission's result, the fight paused or
    /// stopped, the tips shown after it.
    /// </summary>
    public partial class GameplayBridge
    {
        /// <summary>
        /// Shared, as the level fields are: the mission played last's result.
        /// </summary>
        private static MissionResult _missionResult;

        /// <summary>
        /// The result of the mission played last, as the game server ended it (its rewards).
        /// </summary>
        public MissionResult MissionResult
        {
            get { return _missionResult; }
            set { _missionResult = value; }
        }

        /// <summary>
        /// The fight's characters hold still (locked, unhurt, idle) until the fight goes on.
        /// </summary>
        public void PauseGameplay()
        {
            GameApplication.Instance.World.Root.GetComponent<GameplayComponent>(true)?.LockAllCharacters(true, true);
        }

        /// <summary>
        /// The fight's gameplay stops for good: its gameplay component no longer runs.
        /// </summary>
        public void StopGameplay()
        {
            GameplayComponent gameplay = GameApplication.Instance.World.Root.GetComponent<GameplayComponent>(true);
            if (gameplay != null)
                gameplay.Enabled = false;
        }

        /// <summary>
        /// The string ids of the tips a fight's end may show (the game's loading hints' titles);
        /// null when the game has none.
        /// </summary>
        public List<string> GetQualityOfLifeMessageID()
        {
            List<string> messages = GameDatabase.LoadingHints.Hints.Values.Select(hint => hint.Title).Where(title => title != null).ToList();
            return messages.Count > 0 ? messages : null;
        }
    }
}
