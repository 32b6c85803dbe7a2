/*
 * Delivers map pings from one player to the players of the same faction. A request goes to the
 * remote-marked BroadcastPing, which takes the sender from the calling connection's players or,
 * without one, the local player. For an object ping that names no object, it tries to find the
 * pinged tower, pick-up or character and recolours the ping by team. SendPingToFactionPlayers then
 * visits each connection once and drops those whose player disabled the ping type or, under
 * Whitelist, muted the sender. It delivers to the sender's faction through the remote
 * SendPingToPlayer, which raises MOBAPingEvent with the current latency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Util;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
    [KeepInHeadlessMode(true)]
    public class PingComponent : Component
    {
        /// <summary>
        /// Position is Vector2.Zero for a quick ping. ExtraInfo holds an object identifier or a
        /// champion's controller ID, or null.
        /// </summary>
        public class MOBAPingEventArgs : EventArgs
        {
            public readonly MOBAPingType PingType;
            public readonly PlayerComponent FromPlayer;
            public readonly string ExtraInfo;
            public readonly Vector2 Position;

            /// <summary>
            /// The latency, in milliseconds, of the connection the ping came over as it arrived.
            /// </summary>
            public int Ping { get; set; }

            public MOBAPingEventArgs(MOBAPingType type, Vector2 position, string extraInfo, PlayerComponent from)
            {
                PingType = type; 
                Position = position;
                FromPlayer = from;
                ExtraInfo = extraInfo;
            }
        }

        public Time MinTimeBetweenPings { set => minTimeBetweenPings = value; }
        public int MaxNumberOfPingsPerTimeIncrement { set => maxNumberOfPingsPerTimeIncrement = value; }
        public Time TimeIncrement { set => timeIncrement = value; }
        public string PingCooldownErrorMessage { set => pingCooldownErrorMessage = value; }

        /// <summary>
        /// Raised by SendPingToPlayer once per delivered ping.
        /// </summary>
        public event EventHandler<MOBAPingEventArgs> MOBAPingEvent;

        #region Fields
        private int maxNumberOfPingsPerTimeIncrement;
        private Time minTimeBetweenPings;
        private Time timeIncrement;
        private string pingCooldownErrorMessage;
        private MultiplayerComponent multiplayerComponent;
        /// <summary>
        /// SetPlayerMute keeps at most one entry per player.
        /// </summary>
        private List<PlayerComponent> mutedPlayers;
        private GridComponent grid;
        private HudComponent hud;
        #endregion

        #region Ping
        /// <summary>
        /// Passed as the threshold to PingObjectDetector.GetPingedObject when an object ping is
        /// resolved.
        /// </summary>
        public float PingObjectThreshold = 10f;
        #endregion

        #region Important functions
        public override void OnStart()
        {
            mutedPlayers = new List<PlayerComponent>();

            multiplayerComponent = GameObject.FindComponent<MultiplayerComponent>();
            hud = GameObject.FindComponent<HudComponent>(true);

            // Creates a HUD when none is found, so hud is set after OnStart.
            if (hud == null)
            {
                hud = HudComponent.Create(GameObject);
            }
        }

        public override void OnPostStart()
        {
            // The grid's CellSize places the detection cone in BroadcastPing.
            grid = GameObject.FindComponent<GridComponent>(true);
        }

        public override void OnStop()
        {
            if(mutedPlayers != null)
                mutedPlayers.Clear();
        }

        public void SetPlayerMute(PlayerComponent player, bool isMute)
        {
            // Changes the list only when the state differs: muting a player twice adds one entry,
            // and unmuting a player who is not muted does nothing.
            if (mutedPlayers.Contains(player) != isMute)
            {
                if (isMute)
                    mutedPlayers.Add(player);
                else mutedPlayers.Remove(player);
            }
        }

        public void RequestMinimapPing(MOBAPingType type, Vector2 position)
        {
            BroadcastPing(type, position, null);
        }

        public void RequestQuickPing(MOBAPingType type)
        {
            // A quick ping carries no position, so receivers get Vector2.Zero.
            BroadcastPing(type, Vector2.Zero, null);
        }

        [Remote(RemoteAttribute.Permission.Everyone, RemoteAttribute.Permission.Server, true)]
        private void BroadcastPing(MOBAPingType type, Vector2 position, string extraInfo, RemoteSource source = null)
        {
            // The sender is the first player on the calling connection; with no source or
            // connection, it is the local player.
            PlayerComponent fromPlayer = source?.Connection != null ? PlayerComponentsOf(source.Connection).FirstOrDefault() : null;
            if(fromPlayer == null) fromPlayer = multiplayerComponent.MyPlayer;
            var faction = fromPlayer.FindComponent<FactionComponent>();

            // Runs only for object pings with no identifier yet; other ping types skip straight to
            // delivery.
            if ((type == MOBAPingType.ObjectGoodPing || type == MOBAPingType.ObjectBadPing) && extraInfo == null)
            {
                // Try to guess the object the player is pinging, and transform the ping into an Object ping
                var pingDetector = new PingObjectDetector();
                // The cone starts one grid cell ahead of the sender's character along its facing;
                // with CellSize 2, that is 2 units in front.
                var conePosition = fromPlayer.CharacterObject.WorldPosition + fromPlayer.CharacterObject.WorldRotation * Vector3.Front * grid.CellSize;
                if (pingDetector.GetPingedObject(faction, position, conePosition, out var pingedObject, PingObjectThreshold))
                {
                    var identifier = pingedObject.FindComponent<ObjectIdentifierComponent>();
                    if (identifier != null)
                    {
                        extraInfo = identifier.ObjectIdentifier;
                    }
                }

                // When no object identifier was found, the ping is dropped entirely.
                if (extraInfo == null)
                    return;

                //if we point an ally champion/tower/pickup, the ping is green, otherwise, if we point an enemy champion/tower/pickup, the ping is red
                if (pingedObject.FindComponent<PickUpComponent>() != null || pingedObject.FindComponent<TowerComponent>() != null)
                {
                    // A pinged tower or pick-up without a team component drops the ping; otherwise
                    // the same faction as the sender makes it good, and any other faction makes it
                    // bad.
                    var targetTeamGO = pingedObject.FindComponent<ITeamComponent>();
                    if (targetTeamGO == null)
                        return;
                    else
                        type = (targetTeamGO.Team == faction) ? MOBAPingType.ObjectGoodPing : MOBAPingType.ObjectBadPing;
                }
                else if (pingedObject.FindComponent<CharacterComponent>() != null)
                {
                    var character = pingedObject.FindComponent<CharacterComponent>();
                    var targetTeamGO = pingedObject.FindComponent<ITeamComponent>();
                    if (targetTeamGO == null)
                        return;
                    else
                        type = (targetTeamGO.Team == faction) ? MOBAPingType.ObjectGoodPing : MOBAPingType.ObjectBadPing;
                    // A character with a controller becomes a champion ping that keeps the good or
                    // bad colour, and its controller's ID becomes the extra info.
                    if (character.Controller != null)
                    {
                        type = (type == MOBAPingType.ObjectGoodPing) ? MOBAPingType.ChampionGoodPing : MOBAPingType.ChampionBadPing;
                        extraInfo = character.Controller.UniqueID.ToString() ?? "";
                    }                   
                }
            }

            SendPingToFactionPlayers(fromPlayer, type, position, extraInfo, faction);
        }

        /// <summary>
        /// Each connection is handled once, even when it carries several players, and its first
        /// player's options and faction decide delivery.
        /// </summary>
        private void SendPingToFactionPlayers(PlayerComponent from, MOBAPingType type, Vector2 position, string extraInfo, FactionComponent faction)
        {
            //First check player config, then check if muted
            foreach (var connection in (multiplayerComponent.Players ?? Enumerable.Empty<PlayerComponent>()).Select(p => p.Connection).Distinct())
            {
                //Headless client doesn't have players
                if (connection == null && World.Headless)
                    continue;

                // Connections with no matching player, such as a null connection with no local
                // players, receive nothing.
                if (PlayerComponentsOf(connection).Count == 0)
                    continue;

                var player = PlayerComponentsOf(connection)[0];
                var playerData = player;
                if (playerData.PingOptions != null)
                {
                    var pingOption = playerData.PingOptions;
                    
                    // Disabled blocks this ping type from every sender for this receiver.
                    if (pingOption[type] == PingOption.Disabled)
                    {
                        continue;
                    }
                    // Under Whitelist, delivery is skipped when the sending player is in the
                    // muted list.
                    if (pingOption[type] == PingOption.Whitelist)
                    {
                        // The mute list is the one on this component, not a per-receiver list.
                        if (mutedPlayers.Count > 0 && mutedPlayers.Contains(from))
                        {
                            continue;
                        }
                    }
                }

                // The sender's own connection passes this check too, so the sender also receives
                // the ping unless its options block it.
                if(faction == player.FindComponent<FactionComponent>())
                    SendPingToPlayer(from, type, position, extraInfo, connection);
            }
        }

        private void SendPingToPlayer(PlayerComponent from, MOBAPingType type, Vector2 position, string extraInfo, Connection connection)
        {
            // Runs the public SendPingToPlayer, a remote call from the server to the players.
            SendPingToPlayer(type, position, extraInfo, from);
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone, true)]
        public void SendPingToPlayer(MOBAPingType type, Vector2 position, string extraInfo, PlayerComponent from)
        {
            // Ping is read from the multiplayer component where the event is raised, and is 0
            // without one.
            var args = new MOBAPingEventArgs(type, position, extraInfo, from) { Ping = multiplayerComponent != null ? multiplayerComponent.PingValue : 0 };
            MOBAPingEvent?.Invoke(this, args);
        }
        /// <summary>
        /// The match players that came over a connection (null: the local players).
        /// </summary>
        private List<PlayerComponent> PlayerComponentsOf(Connection connection)
        {
            // Builds a new list on each call, matching players by connection equality, so callers
            // may index it freely.
            return (multiplayerComponent.Players ?? Enumerable.Empty<PlayerComponent>()).Where(p => p.Connection == connection).ToList();
        }
        #endregion

        /// <summary>
        /// The times of the pings sent lately, counted toward MaxNumberOfPingsPerTimeIncrement.
        /// </summary>
        private readonly List<Time> lastPings = new List<Time>();

        /// <summary>
        /// The pings counted toward the limit are forgotten.
        /// </summary>
        public void ResetPingCount()
        {
            lastPings.Clear();
        }

        private void AddPing(List<Time> lastPings)
        {
            // Appends the world's total time at the moment of the call to the given list.
            lastPings.Add(World.TotalTime);
        }
    }
}
