/*
 * Declares two gacha UI controls: a champion info sprite that takes a champion's name, type,
 * element, tier and star type through setters or a ChampionVO, and a drop-rate pop-up that takes a
 * gacha id, category data and currency display values. The pop-up builds on PopUp, so opening it
 * and wiring or unwiring its listeners go through the overrides it declares.
 */
#region

using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Util;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.Gacha.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.StarComponent;
using UserInterface.Menus.Gacha.Controls;
using UserInterface.Utilities;



#endregion

namespace UserInterface.Menus.Gacha.Controls
{
    /// <summary>
    /// Every public property on this type is write-only. Callers push champion details in, and
    /// nothing can be read back through these members.
    /// </summary>
    public class FusionChampionInfos : Sprite
    {
        #region Fields
        private string _championType;
        #endregion

        /// <summary>
        /// Display children of the champion panel: name and type text, an element icon with a glow
        /// bitmap, a type icon bitmap and a linear star component for the tier.
        /// </summary>
        private TextBase tf_championName;
        private ElementIcon mc_championElement;
        private BitmapBase mc_elementGlow;
        private BitmapBase mc_typeIcon;
        private TextBase tf_championType;
        private LinearStarComponent cmp_tier;

        #region Properties
        public Element ChampionElement
        {
            set { }
        }
        public string ChampionName { set { } }
        public string ChampionType { set { } }
        /// <summary>
        /// ChampionType takes the type as a string, while ChampionTypeStrId takes an id string, so
        /// callers pick the setter that matches the data they hold.
        /// </summary>
        public string ChampionTypeStrId { set { } }
        public int ChampionTier { set { } }
        public int ChampionTierMax { set { } }

        public StarType ChampionStarType { set { } }

        #endregion

        public FusionChampionInfos()
        {
        }

        public void RefreshData(ChampionVO championVO)
        {
        }
    }

    public class GachaDropRates : PopUp
    {
        /// <summary>
        /// State for the drop-rate pop-up. _hasLootTable matches the hasLootTable argument of
        /// LoadData, whose default is false.
        /// </summary>
        private string _gachaCategory;
        private bool _hasLootTable;
        private float _maxCurrencyOffset;
        private TextBase tf_title;
        private TextBase tf_genericDescription;
        private Sprite mc_currencyHolder;
        private TextBase tf_currencyName;
        private TextBase tf_dropDescription;

        public GachaDropRates()
        {
        }

        public string GachaId { set { } }

        /// <summary>
        /// Gacha, GachaInfo and IsSEM have no access modifier, so they are private setters that
        /// only code inside this class can use.
        /// </summary>
        GachaData Gacha { set { } }

        GachaComponent.GachaInfo GachaInfo { set { } }

        /// <summary>
        /// A get-only auto-property with no initializer, so only a constructor can assign it and
        /// outside code can only read it.
        /// </summary>
        public GachaComponent GachaComponent { get; }

        bool IsSEM { set { } }

        #region Event Handlers

        /// <summary>
        /// Overrides of the PopUp listener hooks. Anything added in the register hook needs a
        /// matching removal in the unregister hook.
        /// </summary>
        protected override void RegisterEventListeners()
        {
        }

        protected override void UnregisterEventListeners()
        {
        }

        #endregion

        #region Main Methods

        public override void Show()
        {
        }

        /// <summary>
        /// Every parameter is optional, with null or false as the default. This means LoadData()
        /// may be called with no arguments at all.
        /// </summary>
        public void LoadData(string gachaId = null, bool hasLootTable = false, string title = null, string description = null, string currency = null)
        {
        }

        /// <summary>
        /// Both handlers use the engine's (sender, args) delegate shape, so they can be attached to
        /// a touch event and a list view item event.
        /// </summary>
        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void DropRatesItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        public float MaxCurrencyOffset { set { } }

        #endregion
    }
}
