using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// Whether a champion's badge is a regular or a green one.
    /// </summary>
    public enum ChampionBadgeType
    {
        Regular,
        Green,
    }

    /// <summary>
    /// The badges a player took into a MOBA match, by id.
    /// </summary>
    public class BuffBadge : Sprite
    {
        private TextBase tf_badges;
        private List<string> _badgeIds = new List<string>();

        public BuffBadge()
        {
            InitSymbols();
        }

        public List<string> badgeIds
        {
            get { return _badgeIds; }
            set
            {
                _badgeIds = value ?? new List<string>();
                tf_badges.Text = string.Join(", ", _badgeIds);
            }
        }
    }
}
