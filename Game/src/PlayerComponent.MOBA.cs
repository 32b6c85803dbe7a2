using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;

namespace Game
{
    public partial class PlayerComponent
    {
        /// <summary>
        /// The messages the match server sends to a player's client.
        /// </summary>
        public enum MessageType
        {
            PostGameAction
        }

        /// <summary>
        /// Raised on the player's side for each message the match server sends it.
        /// </summary>
        public event EventHandler<MessageType> MessageReceivedEvent;

        /// <summary>
        /// Sends the player's client a message; nothing is sent once the token is cancelled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task SendMessageAsync(MessageType message, CancellationToken ct)
        {
            if (!ct.IsCancellationRequested)
            {
                ReceiveMessage(message);
            }
            return Task.CompletedTask;
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReceiveMessage(MessageType message)
        {
            MessageReceivedEvent?.Invoke(this, message);
        }

        /// <summary>
        /// The player's team as seen from the local player: the local player's own, or the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Team TeamRelativeToLocalPlayerTeam()
        {
            return faction == MultiplayerComponent.Get()?.MyPlayer?.Faction ? Team.LocalPlayerTeam : Team.OtherTeam;
        }

        /// <summary>
        /// A player playing for a faction (a human or the bot in a human's place); the standard
        /// enemy AI has none.
        /// </summary>
        public bool IsFactionPlayer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return faction != null; }
        }

        /// <summary>
        /// The game types of a player; the resource distributor gives a Happy player's character no
        /// part in a kill.
        /// </summary>
        public enum GameTypes
        {
            Standard,
            Happy
        }

        /// <summary>
        /// The player's game type (set by the template).
        /// </summary>
        public GameTypes GameType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// The round time (seconds) the player took its current character at.
        /// </summary>
        public float Timestamp { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// The player itself, as its match description names it.
        /// </summary>
        public PlayerComponent Player
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this; }
        }

        /// <summary>
        /// Where the player's character stands (zero without a character): the point a minimap
        /// marker about the player flashes at.
        /// </summary>
        public Vector3 FlashPoint
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return characterObject != null ? characterObject.WorldPosition : Vector3.Zero; }
        }

        /// <summary>
        /// A marker the player's minimap shows for a while.
        /// </summary>
        public class MinimapMarker
        {
            public Vector3 Position;
            public float Duration;
            public FactionComponent Team;
            public int Priority;
            public MinimapMarkerTypes Type;
        }

        /// <summary>
        /// The markers queued for the player's minimap, oldest first.
        /// </summary>
        public Queue<MinimapMarker> MinimapMarkers { get; } = new Queue<MinimapMarker>();

        /// <summary>
        /// Raised with each marker queued for the player's minimap.
        /// </summary>
        public event EventHandler<MinimapMarker> MinimapMarkerQueuedEvent;

        /// <summary>
        /// Queues a marker at a position for the player's minimap, seen by the given team.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddMinimapMarkerToQueue(Vector3 position, float duration, FactionComponent team, int priority, MinimapMarkerTypes type)
        {
            MinimapMarker marker = new MinimapMarker { Position = position, Duration = duration, Team = team, Priority = priority, Type = type };
            MinimapMarkers.Enqueue(marker);
            MinimapMarkerQueuedEvent?.Invoke(this, marker);
        }

        /// <summary>
        /// How the player receives each kind of MOBA ping (set by the player's settings); null: from
        /// everyone.
        /// </summary>
        public Dictionary<MOBAPingType, PingOption> PingOptions { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// The talent levels the player has still to choose a talent for.
        /// </summary>
        public int NumPendingTalentLevels { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Whether the player is connected (Connect/DisconnectPlayer, ReplacePlayerByBot).
        /// </summary>
        public bool IsConnected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isConnected; }
        }

        private MasterOfGunsProgression masterOfGuns;

        /// <summary>
        /// The player's match progression (XP, level, gold) as the resource distributor reads and
        /// writes it.
        /// </summary>
        public MasterOfGunsProgression MasterOfGuns
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return masterOfGuns ?? (masterOfGuns = new MasterOfGunsProgression(this)); }
        }

        /// <summary>
        /// Reads and writes a player's match counters; the XP a level needs comes from the match's
        /// MOBA data.
        /// </summary>
        public class MasterOfGunsProgression
        {
            private readonly PlayerComponent player;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public MasterOfGunsProgression(PlayerComponent player)
            {
                this.player = player;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int GetXP()
            {
                return player.XP;
            }

            /// <summary>
            /// The XP the player's level needs for the next one (the MOBA data's level table, a row a
            /// level the match's rewards read); with no row for the next level, int.MaxValue: no level-up.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public int GetRequiredXPForNextLevel()
            {
                MOBADataComponent mobaData = player.World.Root.GetComponent<MOBADataComponent>(true);
                if (mobaData == null || mobaData.Levels == null || player.Level < 0 || player.Level + 1 >= mobaData.Levels.Count)
                {
                    return int.MaxValue;
                }
                return mobaData.Levels[player.Level].XPForNextLevel;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetPlayerXP(int xp)
            {
                player.XP = xp;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetPlayerLevel(int level)
            {
                player.Level = level;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetPlayerSoftCurrency(int gold)
            {
                player.Gold = gold;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetPlayerMOBASoftCurrency(int gold)
            {
                player.Gold = gold;
            }
        }
    }

    /// <summary>
    /// The kinds of marker a player's minimap queues.
    /// </summary>
    public enum MinimapMarkerTypes
    {
        DeadNPC
    }

    /// <summary>
    /// A player's team relative to the local player's (PlayerComponent.TeamRelativeToLocalPlayerTeam).
    /// </summary>
    public enum Team
    {
        LocalPlayerTeam,
        OtherTeam
    }
}
