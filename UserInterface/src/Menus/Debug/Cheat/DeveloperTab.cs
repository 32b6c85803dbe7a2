/*
 * Public ContainerBase tab that holds inventory, profile and mission bridges plus a
 * CheatButtonHolder, and declares thirteen private touch-end handlers. Every handler takes (object
 * sender, TouchEventArgs touchEvent), the shape needed to subscribe to a touch event. The four
 * overrides connect the tab to ContainerBase's init, teardown and listener-registration hooks.
 * Because the handlers are private, only code inside this class can subscribe or unsubscribe them.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.PlayerProfile;
namespace UserInterface.Menus.Debug.Cheat
{
    /// <summary>
    /// Public, unlike AbstractChampionTab, so other assemblies can reference it; it derives
    /// straight from ContainerBase and shares no fields with the champion tabs.
    /// </summary>
    public class DeveloperTab : ContainerBase
    {
        private InventoryBridge _inventoryBridge;
        private PlayerProfileBridge _profileBridge;
        private MissionBridge _missionBridge;
        /// <summary>
        /// The only control field this tab keeps; the three bridges are its only other state.
        /// </summary>
        private CheatButtonHolder mc_buttonHolder;
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DeveloperTab()
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Init()
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Destroy()
        {
        }
        /// <summary>
        /// RegisterEventListeners and UnregisterEventListeners form a pair: any handler one
        /// attaches, the other must detach by the same method reference, or the event source keeps
        /// the tab reachable after Destroy.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void RegisterEventListeners()
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void UnregisterEventListeners()
        {
        }
        /// <summary>
        /// A handler gets only sender and TouchEventArgs, so anything else it needs must come from
        /// this tab's fields.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SurveyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DancePartyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SimGachaTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        /// <summary>
        /// Each handler is a distinct method, so each one forms its own delegate and can be
        /// detached on its own.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Ani3dBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Ani2dBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void VfxBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void VideoTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChampionSizeBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SandboxTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadingHintsTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BitmapFontTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PushNotificationTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GearSetTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
    }

}
