using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// Where the runes a pop-up shows come from: the player's own inventory or another player's loadout.
    /// </summary>
    public enum InventorySource
    {
        Internal,
        External,
    }

    /// <summary>
    /// A player's runes (the MOBA loadout's perks and spells) and champion, shown over a MOBA screen.
    /// </summary>
    public class RunesPopup : MovieClip
    {
        private TextBase tf_championName;
        private TextBase tf_runes;
        private ChampionVO _champion;
        private string[] _runeIds = new string[0];

        public RunesPopup()
        {
            InitSymbols();
        }

        public InventorySource InventorySource { get; set; }

        public string[] RuneIds
        {
            get { return _runeIds; }
            set
            {
                _runeIds = value ?? new string[0];
                tf_runes.Text = string.Join(", ", _runeIds);
            }
        }

        public ChampionVO Champion
        {
            get { return _champion; }
            set
            {
                _champion = value;
                tf_championName.Text = value != null ? value.ChampionName : string.Empty;
            }
        }
    }
}
