/*
 * Keeps a sequence's analytics variables in step with the characters of one faction. When not
 * headless, OnStart picks a faction, subscribes to its character added and removed events and runs
 * UpdateSnapshot once; each event runs it again. UpdateSnapshot reads the snapshot index from the
 * object's sequence, writes the faction's player data as JSON and the chosen snapshot filter into
 * sequence variables, then fires the callback on the object named UPDATE_ANALYTICS_SNAPSHOT.
 * OnStop removes the same handlers.
 */
using Ixtarex;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Linq;
using Ixtarex.Aspects;

namespace Game
{
    [KeepInHeadlessMode(false)]
    class InGameSnapshotComponent : Component
    {
        [FastSetter("Snapshots", "Snapshots controller component", "Setter for snapshots from deltaDNA ")]
        public List<string> Snapshots { set { m_SnapshotCollection = value; } }

        private List<string> m_SnapshotCollection;
        private int currentIndex;

        [FastSetter("DungeonSnapshot", "Dungeon snapshot component", "Setter for dungeon snapshot from deltaDNA ")]
        public string DungeonSnapshot { set { m_DungeonSnapshot = value; } }

        [FastSetter("MOBA5v5Snapshot", "MOBA 5v5 snapshot component", "Setter for MOBA 5v5 snapshot from deltaDNA ")]
        public string MOBA5v5Snapshot { set { m_MOBA5v5Snapshot = value; } }

        [FastSetter("CinematicSnapshot", "Cinematic snapshot component", "Sets the path to the snapshot list for cinematics")]
        public string CinematicSnapshot { set { m_CinematicSnapshot = value; } }

        private string m_DungeonSnapshot;
        private string m_MOBA5v5Snapshot;
        private string m_CinematicSnapshot;
        private FactionComponent playerFaction;

        /// <summary>
        /// The flow graph of the snapshots: the object's sequence, whose variables hold the
        /// snapshot index it picks and the player list and filter given to it.
        /// </summary>
        private SequenceComponent flownode => GameObject.GetComponent<SequenceComponent>();

        #region Monobehaviour Methods
        public override void OnStart()
        {
            if (World.Headless)
                return;

            // Takes the first faction in the world tree with at least one character; if none has
            // any, nothing is subscribed and the component stays idle.
            playerFaction = World.Root.GetComponentsInChildren<FactionComponent>().FirstOrDefault(c => c.NumberOfCharactersInTheFaction > 0);

            if (playerFaction == null)
                return;

            playerFaction.OnCharacterAdded += CharacterAddedToNonNeutralFaction;
            playerFaction.OnCharacterRemoved += CharacterRemovedToNonNeutralFaction;

            // Pushes the current state once, so the sequence has a list before any character
            // changes.
            UpdateSnapshot();
        }

        public override void OnStop()
        {
            // Headless mode returns early in OnStart too, so nothing was subscribed here.
            if (World.Headless)
                return;

            if (playerFaction != null)
            {
                playerFaction.OnCharacterAdded -= CharacterAddedToNonNeutralFaction;
                playerFaction.OnCharacterRemoved -= CharacterRemovedToNonNeutralFaction;
            }
        }

        private void CharacterAddedToNonNeutralFaction(object sender, CharacterComponent e)
        {
            UpdateSnapshot();
        }

        private void CharacterRemovedToNonNeutralFaction(object sender, CharacterComponent e)
        {
            UpdateSnapshot();
        }

        #endregion

        private void UpdateSnapshot() 
        {
            try
            {
                if (flownode == null) return;

                // This index picks the entry from the Snapshots list below; an index outside that
                // list, or an unset list, throws and ends up in the catch.
                currentIndex = Convert.ToInt32(flownode.GetVariable("SnapshotIndex"));

                var characters = playerFaction.CharactersInTheFaction;
                var numCharacters = characters.Count();
                var players = new List<AnalyticsPlayerData>();

                for (var i = 0; i < numCharacters; i++)
                {
                    var character = characters.ElementAt(i);

                    var playerData = new AnalyticsPlayerData(character);
                    // Characters whose player data has no template are left out, so three
                    // characters with one lacking a template give a two-entry list.
                    if (playerData.PlayerTemplate == null) continue;

                    players.Add(playerData);
                }

                var playerObj = flownode;
                playerObj.SetVariable("ANALYTICS_PLAYER_LIST", JsonConvert.SerializeObject(players));

                var snapshotObj = flownode;
                snapshotObj.SetVariable("ANALYTICS_SNAPSHOT_FILTER", m_SnapshotCollection[currentIndex]);

                // The callback is found by object name anywhere in the world; if there is none,
                // the variables are still set but nothing is notified.
                CallbackComponent callback = World.Root.GetComponentsInChildren<CallbackComponent>().FirstOrDefault(c => c.GameObject.Name == "UPDATE_ANALYTICS_SNAPSHOT");
                if (callback != null) callback.Callback();
            }
            catch (Exception e)
            {
                // Failures are logged and not rethrown, so a faction event never throws out of its
                // handler.
                Log.Error(e.Message, exception: e);
            }
            
        }
    }
}
