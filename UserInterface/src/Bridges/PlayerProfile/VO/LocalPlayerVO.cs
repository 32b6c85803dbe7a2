namespace UserInterface.Bridges.PlayerProfile.VO
{
    /// <summary>
    /// Whether the player belongs to a guild.
    /// </summary>
    public enum GuildMemberStatusEnum
    {
        NONE,
        MEMBER,
    }

    /// <summary>
    /// The local player's guild, as the game-mode screens check it, the player's name and its MOBA arena
    /// score and league.
    /// </summary>
    public class LocalPlayerVO
    {
        public GuildMemberStatusEnum GuildMemberStatus { get; set; }
        public Ixtarex.OnlinePlatform.Clan Guild { get; set; }
        public string Name { get; set; }
        public int MobaArenaScore { get; set; }
        public int MobaArenaLeagueIndex { get; set; }
    }

    /// <summary>
    /// The player's premium currency.
    /// </summary>
    public class UserCurrencyVO
    {
        public int DiamondCurrency { get; set; }
    }

    /// <summary>
    /// A guild war tournament and where it stands.
    /// </summary>
    public class TournamentVO
    {
        public Game.PlayerProfileComponent.EventStatus EventStatus { get; }

        /// <summary>
        /// The guild war's state as the profile has it: registering (not in season yet), waiting for the
        /// war (searching a match), at war (in its game), at war unregistered (only its rewards), else not
        /// started.
        /// </summary>
        public TournamentVO(Game.PlayerProfileComponent.GuildwarStatus status)
        {
            switch (status)
            {
                case Game.PlayerProfileComponent.GuildwarStatus.Register:
                    EventStatus = Game.PlayerProfileComponent.EventStatus.NOT_INITIALIZED;
                    break;
                case Game.PlayerProfileComponent.GuildwarStatus.WaitWar:
                    EventStatus = Game.PlayerProfileComponent.EventStatus.SEARCHING_FOR_GUILD_MATCH;
                    break;
                case Game.PlayerProfileComponent.GuildwarStatus.War:
                    EventStatus = Game.PlayerProfileComponent.EventStatus.IN_MATCH_GAMEPLAY;
                    break;
                case Game.PlayerProfileComponent.GuildwarStatus.UnregistredWar:
                    EventStatus = Game.PlayerProfileComponent.EventStatus.ONLY_REWARDS;
                    break;
                default:
                    EventStatus = Game.PlayerProfileComponent.EventStatus.NOT_STARTED;
                    break;
            }
        }
    }
}
