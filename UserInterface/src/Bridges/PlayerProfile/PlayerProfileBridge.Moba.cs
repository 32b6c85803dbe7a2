using System;
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.PlayerProfile.VO;
using static Game.PlayerProfileComponent;

namespace UserInterface.Bridges.PlayerProfile
{
    /// <summary>
    /// What the game-mode screens share of the player: the MOBA season, the guild war's tournaments, the
    /// player's guild and diamonds, and what the player has already been shown.
    /// </summary>
    public partial class PlayerProfileBridge
    {
        private bool _isMobaSeasonEnded;

        /// <summary>
        /// The MOBA season is over (its rewards given); the game-mode screen then routes the player home.
        /// The lobby hears it end (MobaSeasonEndEvent).
        /// </summary>
        public bool IsMobaSeasonEnded
        {
            get { return _isMobaSeasonEnded; }
            set
            {
                bool ended = value && !_isMobaSeasonEnded;
                _isMobaSeasonEnded = value;
                if (ended)
                    MobaSeasonEndEvent?.Invoke(this, null);
            }
        }

        /// <summary>
        /// The MOBA season ended.
        /// </summary>
        public event Action<object, object> MobaSeasonEndEvent;

        /// <summary>
        /// The player's PVP arena data changed: a MOBA match's result was counted.
        /// </summary>
        public event EventHandler PVPArenaDataCommitEvent;

        private void MobaRewardEarnedHandler(object sender, MobaRewardEventArgs args)
        {
            PVPArenaDataCommitEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The player has seen that the guild war's season is over (or that the player has no guild for it).
        /// </summary>
        public bool ViewedGuildWarSeasonEnded { get; set; }

        /// <summary>
        /// The pop-up telling the player the guild kicked them was answered.
        /// </summary>
        public bool GuildShownKickedPopup { get; set; }

        /// <summary>
        /// Set, the game starts over from its first level (the season's reset).
        /// </summary>
        public bool StartReset
        {
            set
            {
                if (value)
                    Ixtarex.Engine.GameApplication.Instance.World.LoadLevelAsync(Ixtarex.Engine.World.FIRST_LEVEL);
            }
        }

        /// <summary>
        /// The guild war's tournaments, the current one first, each with its status as the profile has it.
        /// </summary>
        public List<TournamentVO> Tournaments
        {
            get { return new List<TournamentVO> { new TournamentVO(PlayerProfile.GuildwarEventStatus) }; }
        }

        /// <summary>
        /// The local player as the game-mode screens see it: a member of a guild or not.
        /// </summary>
        public LocalPlayerVO LocalPlayer
        {
            get
            {
                var clans = GameClanComponent.instance;
                Ixtarex.OnlinePlatform.Clan clan = clans.IsCompletedSuccessfully ? clans.Result.Clan : null;
                ArenaTableComponent arena = Ixtarex.Engine.GameApplication.Instance.GameDefinition.GetComponent<ArenaTableComponent>(true);
                return new LocalPlayerVO
                {
                    Guild = clan,
                    GuildMemberStatus = clan == null ? GuildMemberStatusEnum.NONE : GuildMemberStatusEnum.MEMBER,
                    Name = PlayerProfile.PlayerName,
                    MobaArenaScore = PlayerProfile.arenaScore,
                    MobaArenaLeagueIndex = arena != null ? arena.GetMobaLeagueIndex(PlayerProfile.arenaScore) : 0
                };
            }
        }

        /// <summary>
        /// The player's diamonds (the wallet's gems).
        /// </summary>
        public UserCurrencyVO UserCurrency
        {
            get { return new UserCurrencyVO { DiamondCurrency = PlayerProfile.GetCurrencyAmount("Gems") }; }
        }
    }
}
