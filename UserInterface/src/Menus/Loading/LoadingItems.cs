using Game;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Menus.Loading;

namespace UserInterface
{
    /// <summary>
    /// The items of the MOBA loading screen's slots: each is a loading loadout item showing its player (its
    /// name, its champion's name and portrait).
    /// </summary>
    public static partial class Utils
    {
        /// <summary>
        /// The first player of the bigger team.
        /// </summary>
        internal class LoadingPlayerFacebookItem : MobaLoadingLoadoutItem
        {
            public PlayerVO PlayerVO
            {
                set { RefreshData(value); }
            }
        }

        /// <summary>
        /// A player with its champion's class and its MOBA loadout (id, perks, spells); hidden while its
        /// HiddenState is set.
        /// </summary>
        internal class LoadingIdentity : MobaLoadingLoadoutItem
        {
            public PlayerVO PlayerVO
            {
                set { RefreshData(value); }
            }

            public CharacterComponent.CharClass ClassId { get; set; }
            public string LoadoutId { get; set; }
            public string[] LoadoutPerks { get; set; }
            public string[] LoadoutSpells { get; set; }

            public bool HiddenState
            {
                set { Visible = !value; }
            }
        }

        /// <summary>
        /// A player of either team, its frame on the side its emblems stand (top right: the red side, else the
        /// blue one).
        /// </summary>
        internal class LoadingPlayerItem : MobaLoadingLoadoutItem
        {
            public PlayerVO PlayerVO
            {
                set { RefreshData(value); }
            }

            public string Gender { get; set; }

            public EmblemsFrame Frame
            {
                set { RefreshDisplay(value != EmblemsFrame.TopRight); }
            }
        }
    }
}
