/*
 * Lays out the header strip of a champion's inventory tab. The constructor places the sprite at a
 * scaled offset from its parent. RefreshTopPositions then chains the header parts left to right:
 * each part's X comes from the part before it, starting from the measured width of the champion
 * name. Only the element separator has a fixed X.
 */
#region

using Game;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using Ixtarex.Util;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.StarComponent;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;

#endregion

namespace UserInterface.Menus.Inventory.Controls
{
    public class ChampionInventoryTabInfos : Sprite, IFastAccess
    {
        #region FastAccessVariables

        private string _championType;
        private int _level;
        private bool _isChampionLevelMaxed;
        private float _levelPercent;

        #endregion

        #region Components

        private TextBase tf_championName;
        private ElementIcon mc_championElement;
        private BitmapBase mc_elementGlow;
        private BattleRating mc_battleRating;
        private BitmapBase mc_elementSeparator;
        private BitmapBase mc_battleRatingSeparator;
        private Sprite mc_experienceHolder;
        private BitmapBase mc_typeIcon;
        private TextBase tf_championType;
        private LinearStarComponent cmp_tier;
        private TextBase tf_level;
        private ProgressBar cmp_heroExp;
        private TextBase tf_levelPercent;
        private TextBase tf_maxLevel;

        #endregion

        #region Properties

        public Element ChampionElement
        {
            set { }
        }

        public string ChampionName
        {
            set { }
        }

        public int BattleRating
        {
            set { }
        }

        public string ChampionType
        {
            set { }
        }

        public string ChampionTypeStrId
        {
            set { }
        }

        public int ChampionTier
        {
            set { }
        }

        public int ChampionTierMax
        {
            set { }
        }

        public StarType ChampionStarType
        {
            set { }
        }

        public int ChampionLevel
        {
            set { }
        }

        public bool IsChampionLevelMaxed
        {
            set { }
        }

        public float ChampionLevelPercent
        {
            set { }
        }

        public BattleRating BattleRatingAsset
        {
            set { }
        }

        #endregion

        #region Constructorss

        public ChampionInventoryTabInfos()
        {
            // Both offsets are design values scaled by 1.7 and cast to float: -76 * 1.7 = -129.2
            // and 45 * 1.7 = 76.5.
            SetPosition((float) (-76 * 1.7), (float) (45 * 1.7));
        }

        #endregion

        /// <summary>
        /// The name's text has to be set before this runs, because its TextWidth drives every X
        /// after it. Example: name at X 0 with width 200 puts the element icon at 216, the glow at
        /// 208, the battle rating at 308 and its separator at 478.
        /// </summary>
        private void RefreshTopPositions()
        {
            mc_championElement.X = tf_championName.X + tf_championName.TextWidth + 16;
            // The glow sits 8 units left of the element icon so that it frames the icon.
            mc_elementGlow.X = mc_championElement.X - 8;
            mc_battleRating.X = mc_championElement.X + 92;
            mc_battleRatingSeparator.X = mc_battleRating.X + 170;
            // This is fixed at (320 + 76) * 1.7 = 673.2 whatever the name width. With the sprite's
            // own X of -129.2, that lands at 320 * 1.7 = 544 in the parent's space.
            mc_elementSeparator.X = (float)((320 + 76) * 1.7);
        }

        private void RefreshLevelText()
        {
        }


        public void Animate()
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
