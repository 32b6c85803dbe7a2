/*
 * A pop-up menu built on PopUpMenu for daily rewards, configured through the write-only
 * DailyRewardIndex and DailyRewardIds setters. It keeps an array of IDailyLoginCalendar objects
 * beside three tab string ids. The base menu drives it through the Init, OnPush, OnPop and
 * OnFocusIn overrides, and back-key presses arrive through OnBackKeyPress. Tab select and deselect
 * handlers take list-view item events, and a close handler takes touch events.
 */
using System.Collections.Generic;
using System;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Menus;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Ixtarex.Engine;
using UserInterface.Controls.Rewards;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Managers;
using System.Runtime.CompilerServices;
using UserInterface.Controls.Throbber;
using Ixtarex.DeltaDNA;

namespace UserInterface.Controls.Rewards
{
    public class DailyReward : PopUpMenu
    {
        /// <summary>
        /// Holds three entries in the order written, so any index into this array must stay within
        /// 0 to 2.
        /// </summary>
        string[] TabStrIds = { "UI_ACTIVITY_JOURNAL_CAP_CALSARIA", "UI_ACTIVITY_JOURNAL_CAP_PLUS1", "UI_ACTIVITY_JOURNAL_CAP_PLUS2" };
        /// <summary>
        /// Declared without an initialiser, so it stays null until code assigns it.
        /// </summary>
        IDailyLoginCalendar[] Calendars;
        
        /// <summary>
        /// Backing fields for the DailyRewardIndex and DailyRewardIds setters. Those properties
        /// have no getters, so other classes can set these values but cannot read them back.
        /// </summary>
        private int _dailyRewardIndex;
        private List<string> _dailyRewardIds;

        private TextBase tf_title;
        private Sprite mc_calendarHolder;

        /// <summary>
        /// Private and get-only, so the bridge can be read inside this menu but cannot be replaced
        /// from outside.
        /// </summary>
        private PlayerProfileBridge ProfileBridge
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(PlayerProfileBridge);
            }
        }

        public int DailyRewardIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
              
            }
        }

        public List<string> DailyRewardIds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
               
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DailyReward()
        {
        
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Init()
        {
         
        }

        /// <summary>
        /// RegisterFocusedListeners and UnregisterFocusedListeners work as a pair. Anything one
        /// attaches the other must detach, or a handler would stay attached after the menu loses
        /// focus.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RegisterFocusedListeners()
        {
           
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UnregisterFocusedListeners()
        {
       
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPush(object sender, MenuEventArgs e)
        {
      

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPop(object sender, EventArgs e)
        {
     

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnFocusIn(object sender, EventArgs e)
        {
       
        }

        /// <summary>
        /// Uses the (sender, TouchEventArgs) shape of a touch-end event, so it can be attached
        /// directly as that event's handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            
         
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnBackKeyPress()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitCalendars()
        {
         
        }
    }
}
