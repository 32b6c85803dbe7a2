using System;
using System.Collections.Generic;
using Game;

namespace UserInterface.Bridges.Mission
{
    /// <summary>
    /// Bridge to the mission being played (GameplayBridge.MissionBridge); the debug tabs and the
    /// adventure menu hold one.
    /// </summary>
    public class MissionBridge : Bridge
    {
        /// <summary>
        /// A bridge that starts nothing (the result screen's), on the root being set up.
        /// </summary>
        public MissionBridge()
        {
        }

        /// <summary>
        /// Starts the mission through the player's profile: an arena mission when an opponent is
        /// named, else the mission of that level type, scenario and difficulty. The callback gets
        /// the profile's start result. The day and the revenge opponent are taken as the callers pass
        /// them; the profile's start takes neither.
        /// </summary>
        public MissionBridge(Action<StartMissionResult> callback, List<int> teamIDs, string friendRep, LevelType? levelType, string scenarioID, string missionID, Difficulty difficulty, int day, string oppFedId, int leaderTraitIdx, MissionRedirection? redirection, bool useSpeedStone, bool isAutoReplay, object revengeOpponent, int revengeId)
        {
            if (oppFedId != null)
                PlayerProfile.StartArenaMission(teamIDs, oppFedId, leaderTraitIdx, callback, redirection.GetValueOrDefault(), false, revengeId != UNASSIGNED_INDEX, revengeId);
            else
                PlayerProfile.StartMission(levelType.GetValueOrDefault(), scenarioID, missionID, difficulty, teamIDs, friendRep, leaderTraitIdx, callback, redirection.GetValueOrDefault(), false, useSpeedStone, isAutoReplay);
        }
    }
}
