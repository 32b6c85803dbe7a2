using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;
using static Game.PlayerProfileComponent;

namespace UserInterface.Bridges.AsyncPVP.VO
{
    /// <summary>
    /// What the arena views read of an opponent in the UI's own view objects.
    /// </summary>
    public static class ArenaOpponentExtensions
    {
        extension(ArenaOpponent opponent)
        {
            /// <summary>
            /// The opponent's defense team, one champion a hero of its defense list.
            /// </summary>
            public List<ChampionVO> Loadout => opponent.ArenaOpponentInfo.HeroesDefenseList.ConvertAll(hero => new ChampionVO { HeroID = hero.ChampionID, Level = hero.Level });
        }
    }
}
