/*
 * Gear tab that extends AbstractGearTab with a ShopGearDetailBody panel, four touch-end handlers
 * and two response callbacks typed UserInterfaceRequestResponse. It overrides AbstractGearTab's
 * FilterItemSelectHandler and RefreshData, together with the Init, Destroy and
 * listener-registration hooks it inherits. All its own handlers are private, so only this class
 * can attach them to events.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using UserInterface.Menus.Shop.Controls;
namespace UserInterface.Menus.Debug.Cheat
{
    /// <summary>
    /// Public and concrete, so it must supply a body for every abstract member it inherits from
    /// AbstractGearTab.
    /// </summary>
    public class GearAddTab : AbstractGearTab
    {
        /// <summary>
        /// A control type from the shop menu namespace, reused here as the gear detail panel.
        /// </summary>
        private ShopGearDetailBody mc_gearDetail;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public GearAddTab()
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Init()
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Destroy()
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void RegisterEventListeners()
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void UnregisterEventListeners()
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GearMainStatRandomTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GearSubStatRandomTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddGearTenTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        /// <summary>
        /// OnTenGearsAdded and OnGearAdded share this single-argument signature, so either can
        /// convert to an Action&lt;UserInterfaceRequestResponse&gt;.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnTenGearsAdded(UserInterfaceRequestResponse obj)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TakeBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnGearAdded(UserInterfaceRequestResponse obj)
        {
        }
        /// <summary>
        /// ListViewItemEventArgs is written out in full because this file does not import
        /// Ixtarex.Engine.UI.Controls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void FilterItemSelectHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
        }
        /// <summary>
        /// Public override, so callers holding an AbstractGearTab reference reach this version
        /// through virtual dispatch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void RefreshData()
        {
        }
    }
}
