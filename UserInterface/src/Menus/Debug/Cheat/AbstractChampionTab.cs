/*
 * Abstract ContainerBase tab that gives its subclasses shared protected state for a champion
 * screen: a list of ChampionVO records, one separate target ChampionVO, inventory, profile and
 * mission bridges, a ChampionFilter, a sub-menu Sprite and a LinearStarComponent. RefreshData is
 * the only abstract member, so every concrete subclass must implement it. RefreshDisplay is public
 * and non-virtual, so code outside the hierarchy can call it but subclasses cannot replace it. The
 * three filter touch handlers, the three list-view item handlers and RefreshFiltersDisplay are
 * private, so subclasses can neither call nor override them.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Mission;
using UserInterface.Controls.StarComponent;
namespace UserInterface.Menus.Debug.Cheat
{
    /// <summary>
    /// Internal, so only this assembly can derive from or reference it; abstract, so it is never
    /// created directly.
    /// </summary>
    internal abstract class AbstractChampionTab : ContainerBase
    {
        /// <summary>
        /// Has no initializer, so it starts at zero in every new instance.
        /// </summary>
        protected int _transactionCount;
        /// <summary>
        /// Has no initializer, so it is null until a subclass or a method of this class assigns it;
        /// readers must allow for null.
        /// </summary>
        protected List<UserInterface.Bridges.PlayerProfile.VO.ChampionVO> _championList;
        protected InventoryBridge _inventoryBridge;
        protected PlayerProfileBridge _profileBridge;
        protected MissionBridge _missionBridge;
        /// <summary>
        /// A single ChampionVO held apart from _championList, so one record can be kept as the
        /// target while the list changes.
        /// </summary>
        protected UserInterface.Bridges.PlayerProfile.VO.ChampionVO _targetChampion;
        protected ChampionFilter _championFilter;
        protected Sprite mc_subMenu;
        protected LinearStarComponent list_tierFilter;
        /// <summary>
        /// NoInlining stops the JIT from copying this method, or any other method marked the same
        /// way, into its callers, so each one stays a separate call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AbstractChampionTab()
        {
        }
        /// <summary>
        /// An override of ContainerBase's hook; it stays virtual, so a subclass may override it
        /// again.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Init()
        {
        }
        /// <summary>
        /// Declared here with virtual rather than override, so this class introduces this hook and
        /// subclasses may replace it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void InitSubMenu()
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Destroy()
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void RegisterEventListeners()
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void UnregisterEventListeners()
        {
        }
        /// <summary>
        /// The tier, element and ascension handlers share the (object, TouchEventArgs) shape, so
        /// any of them can subscribe to a touch event of that delegate type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnTierFilterTouchEnd(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnElementFilterTouchEnd(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnAscensionFilterTouchEnd(object sender, TouchEventArgs touchEvent)
        {
        }
        /// <summary>
        /// The refreshed, selected and deselected handlers take ListViewItemEventArgs, so they fit
        /// list-view item events rather than touch events.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnChampionsItemDataRefreshed(object sender, ListViewItemEventArgs e)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnChampionsItemSelected(object sender, ListViewItemEventArgs e)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnChampionsItemDeselected(object sender, ListViewItemEventArgs e)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RefreshDisplay()
        {
        }
        /// <summary>
        /// Subclasses must supply the body; callers holding an AbstractChampionTab reference reach
        /// the subclass version through virtual dispatch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public abstract void RefreshData();
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshFiltersDisplay()
        {
        }
    }
}
