using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Menus.PowerUp;

namespace Game
{
    /// <summary>
    /// What the power-up screen is pushed with: its mode, the champion whose experience goes up and
    /// the champions to take as its materials, the materials already chosen, the stats its rows
    /// show, and, to show the next panel only, the champion previewed.
    /// </summary>
    public class PowerUpParams
    {
        /// <summary>
        /// INIT opens the screen; INIT_NEXT_PANEL only shows the champion previewed.
        /// </summary>
        public enum InitializationMode
        {
            INIT,
            INIT_NEXT_PANEL,
        }

        public virtual PowerUpModes activeMode { get; set; }

        public virtual InitializationMode mode { get; set; }

        public virtual ChampionVO experienceSourceChampion { get; set; }

        public virtual ChampionVO targetChampion { get; set; }

        public virtual List<ChampionVO> champions { get; set; }

        public virtual List<int> materialIds { get; set; }

        public virtual List<Stats.Type> showStats { get; set; }
    }
}
