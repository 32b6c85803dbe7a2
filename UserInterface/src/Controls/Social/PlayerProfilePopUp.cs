/*
 * A pop-up menu that shows a player profile, with a name, a level progress bar, guild details,
 * arena and moba rank fields, a battle rating, a portrait and a champion loadout list. Buttons
 * cover friend requests, guild and chat invites, and group play. Server replies come back through
 * callbacks taking SetHeroPropertiesResponse, ClanOperationRequestResponse and
 * SocialRequestResponse. Listener setup is split into a base pair and a focused pair of overrides.
 * OnGroupInvite lets outside code supply an Action<string>.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Controls.CommonButtons;
using System;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.ChampionPortraitItem;
using Game;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Controls.Throbber;
using static Game.GameSocialComponent;
using static Game.MatcherComponent;

namespace UserInterface.Controls.Social
{
    public class PlayerProfilePopUp : PopUpMenu
    {
        private InventoryBridge _inventoryBridge;
        private MatcherPlayerProfileItem _playerProfile;
        /// <summary>
        /// Code that reads this list by a list-view item index must keep that index below Count.
        /// </summary>
        private List<ChampionVO> _champions;

        private BitmapBase mc_guildIcon;
        private BitmapBase mc_arenaLeagueIcon;
        private BitmapBase mc_mobaLeagueIcon;

        private TextBase tf_title;
        private TextBase tf_userName;
        private TextBase tf_userLevel;
        private TextBase tf_guildName;
        private TextBase tf_guildAlias;
        private TextBase tf_guildLevel;
        private TextBase tf_arenaLabel;
        private TextBase tf_arenaRank;
        private TextBase tf_mobaLabel;
        private TextBase tf_mobaRank;
        private TextBase tf_emptyLoadout;
        private TextBase tf_avatarDesc;

        private ProgressBar cmp_playerLevel;
        private FreemiumBar.Controls.BattleRating mc_battleRating;

        private Sprite mc_listsHolder;
        private ChampionPortraitBase mc_playerPortrait;
        private Sprite mc_profileHolder;
        private Sprite mc_inventoryHolder;

        /// <summary>
        /// Write-only; its value is kept in _showGuildWarDefense, declared just below.
        /// </summary>
        private bool ShowGuildWarDefense
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        private bool _showGuildWarDefense;
        /// <summary>
        /// A public delegate field rather than an event, so outside code can assign, replace or
        /// invoke it directly. It is null until assigned, and invoking a null delegate throws
        /// NullReferenceException, so every call needs a null check.
        /// </summary>
        public System.Action<string> OnGroupInvite;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerProfilePopUp()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Init()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DefenseTabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Destroy()
        {

        }

        /// <summary>
        /// RegisterBaseListeners and UnregisterBaseListeners form one pair, and the focused
        /// variants form another. Each handler added by a Register method must be removed by its
        /// matching Unregister method, or it would outlive that listener scope.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RegisterBaseListeners()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UnregisterBaseListeners()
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPush(object sender, MenuEventArgs e)
        {

            

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnFocusIn(object sender, EventArgs e)
        {
           
            
        }

        /// <summary>
        /// The champion list has three handlers: one for item data, one for selection and one for
        /// taps. Each receives the ListViewItemEventArgs of the item involved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
  
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChampionsItemSelectionHandler(object sender, ListViewItemEventArgs e)
        {


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChampionsItemTapHandler(object sender, ListViewItemEventArgs e)
        {
        

        }

        /// <summary>
        /// The full type name pins TouchEventArgs to Ixtarex.Engine.UI.Flash.Display;
        /// Ixtarex.Engine.UI.Flash.Events is imported as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {

        }

        /// <summary>
        /// SetHeroPropertiesResponse resolves through the using static directives for
        /// Game.GameSocialComponent and Game.MatcherComponent. Those directives bring their nested
        /// types into scope, and the later callback parameter types use the same route.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChampionUpdateCallback(SetHeroPropertiesResponse obj)
        {
           
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EditTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
   
        }

        /// <summary>
        /// The arena and guild war champion lists each have their own item-data handler, with the
        /// same signature as ChampionsItemDataHandler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ArenaChampionItemDataHandler(object sender, ListViewItemEventArgs e)
        {


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GuildwarChampionItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        
        }

        /// <summary>
        /// The button handlers from here on share the qualified touch-end signature documented
        /// above SelectTouchEndHandler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BackBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
        
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FriendBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
         

        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GuildInviteBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
          
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChatInviteBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
           
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GroupPlayTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
        
        }

        /// <summary>
        /// These are the callbacks for clan and social requests. They receive
        /// ClanOperationRequestResponse and SocialRequestResponse respectively.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void invitationCallBack(ClanOperationRequestResponse obj)
        {
           
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FriendRequestCallback(SocialRequestResponse obj)
        {
       
        }

        /// <summary>
        /// Public override of the PopUpMenu back-key hook, which DailyReward also overrides.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnBackKeyPress()
        {
       
        }

        /// <summary>
        /// Private and not marked override, so only members of this class can call it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshData()
        {
            
        }
    }
}
