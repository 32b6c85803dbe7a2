/*
 * An internal screen derived from Rewards that overrides the base lifecycle and refresh steps:
 * Init, the focused-listener pair, OnPush and OnPop, RefreshData and PlayRays. It adds one touch
 * handler of its own. The class has no access modifier, so it is internal and only its own
 * assembly can create it.
 */
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using System;
using System.Runtime.CompilerServices;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Controls.Rewards
{
    class GachaRewards : Rewards
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GachaRewards()
        {
      
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Init()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RegisterFocusedListeners()
        {
           
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UnregisterFocusedListeners()
        {
            
        }

    

        /// <summary>
        /// The type is fully qualified as Ixtarex.Engine.UI.Flash.Display.TouchEventArgs because
        /// both Flash.Display and Flash.Events are imported in this file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StopAnimationHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPop(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// MenuEventArgs is fully qualified here because this file does not import
        /// Ixtarex.Engine.UI.Controls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
          
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RefreshData()
        {
      

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PlayRays()
        {
            
        }

    }
}
