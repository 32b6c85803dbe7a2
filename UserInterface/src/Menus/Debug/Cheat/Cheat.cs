/*
 * A debug menu built on MenuBase that defines ten tab index constants and holds bridges to
 * inventory, player profile, mission and animation data, plus separate champion slots for adding
 * and for editing. While the menu has focus, UIDataHolder.EventRefreshData is routed to
 * RefreshData, and losing focus removes that subscription. Three queues hold clip names, repeat
 * counts and time scales for a lightning effect. Two write-only properties let outside code set
 * time offsets.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Animation;
using UserInterface.Controls.CommonMisc;
using Object = System.Object;
using Type = Game.Stats.Type;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Utilities;

namespace UserInterface.Menus.Debug.Cheat
{
	using Ixtarex.Aspects;
	using UserInterface.Bridges.Captcha;
	using UserInterface.Bridges.PlayerProfile;
	using UserInterface.Bridges.Mission;
	using UserInterface.Components;
	using UserInterface.Menus.Debug.Cheat.Controls;
	using UserInterface.Menus.ActivityJournal.Controls;
	using Ixtarex.Engine.UI.Flash.Events;
	using static Ixtarex.Engine.UI.Animation.Tween;
	public class Cheat : MenuBase
	{    
		#region The private variable
		/// <summary>
		/// Tab indices run from 0 to 9 with no gaps and no duplicates; the first four cover adding
		/// and editing champions and gear.
		/// </summary>
		private const int TAB_IDX_CHAMP_ADD = 0;
		private const int TAB_IDX_CHAMP_EDIT = 1;
		private const int TAB_IDX_GEAR_ADD = 2;
		private const int TAB_IDX_GEAR_EDIT = 3;
		
		private const int TAB_IDX_QA = 4;
		private const int TAB_IDX_DEV = 5;		
		private const int TAB_IDX_LEVEL = 6;		
		private const int TAB_IDX_GACHA = 7;		
		private const int TAB_IDX_GOAL = 8;		
		private const int TAB_IDX_CAPTCHA = 9;		
		
		private InventoryBridge _inventoryBridge;
		private PlayerProfileBridge _profileBridge;
		private MissionBridge _missionBridge;
		/// <summary>
		/// Two separate slots, so the champion chosen for editing and the one chosen for adding do
		/// not overwrite each other.
		/// </summary>
		private ChampionVO _targetChampEdited;
		private ChampionVO _targetChampAdded;
		private int _currentTabIndex;
		private string _gachaHeroId;
		private EmbeddedAnimatorComponent _lightningVfx;
		private AnimationBridge _animationBridge;
		/// <summary>
		/// Three queues hold clip names, repeat counts and time scales;
		/// _lightningAnimationRepeatCount below is a single counter kept apart from the queued
		/// counts.
		/// </summary>
		private Queue<string> _lightningAnimationClips;
		private Queue<int> _lightningAnimationRepeatCounts;
		private Queue<float> _lightningAnimationTimeScales;
		private int _lightningAnimationRepeatCount;
		/// <summary>
		/// Backing fields for the write-only DebugTimeSlideOffset and DebugTimeInfoOffset
		/// properties; this class exposes no getter for them.
		/// </summary>
		private int _debugTimeSlideOffset;
		private int _debugTimeInfoOffset;
		#endregion
	
		#region the constructor and the Init functions
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Cheat ()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Init ()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Destroy ()
		{
		}
		#endregion
		
		#region the event register and handlers
		/// <summary>
		/// Removing the handler before adding it keeps RefreshData subscribed at most once, even if
		/// focus is gained twice without an unregister in between. Without the removal, each extra
		/// call would add another subscription, and RefreshData would then run that many times per
		/// event.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RegisterFocusedListeners ()
		{
            UIDataHolder.EventRefreshData -= RefreshData;
            UIDataHolder.EventRefreshData += RefreshData;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnregisterFocusedListeners ()
		{
            // Pairs with RegisterFocusedListeners, so that once this runs RefreshData no longer
            // reacts to refresh events.
            UIDataHolder.EventRefreshData -= RefreshData;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnFocusIn (object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnFocusOut (object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPush (object sender, MenuEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPop (object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabsItemDataHandler (object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTabsItemSelectedHandler (object sender, ListViewItemEventArgs e)
		{
		}
			
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabsItemDeselectionHandler (object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GachaChampionsItemDataHandler (object sender, ListViewItemEventArgs e)
		{
		}

		/// <summary>
		/// Because this is async void, the code that raises the tap event does not wait for it to
		/// finish and cannot catch exceptions thrown after an await.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void GachaChampionsItemTapHandler (object sender, ListViewItemEventArgs e)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PlayLightningAnimation()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LightningEndHandlers(object sender, AnimatorEventArgs e)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PlayChampSpawnAnimation()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTweenClosingVFXComplete(object sender)
		{
		}
        #endregion

        #region Gagetry Debug
        /// <summary>
        /// Write-only: it stores any int, including negatives, into _debugTimeSlideOffset with no
        /// range check.
        /// </summary>
        public int DebugTimeSlideOffset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _debugTimeSlideOffset = value; }
        }
        /// <summary>
        /// Write-only as well; the value goes unchecked into _debugTimeInfoOffset.
        /// </summary>
        public int DebugTimeInfoOffset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _debugTimeInfoOffset = value; }
        }
        #endregion
        
        #region the UpdateUI methos
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshData ()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshGachaChampionsData()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshDisplay ()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTweenUpdateHandler(ITween tween, object param)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTweenCompleteHandler(ITween tween, object param)
		{
		}
		#endregion
		
		#region the local variable
		/// <summary>
		/// Typed as ContainerBase, the base that CaptchaTab, GoalsTab and LevelDesingerTab derive
		/// from, so any of those tabs can be held here.
		/// </summary>
		private ContainerBase mc_currentTab;
		
		private Sprite mc_backgroundOfTop;
		private Sprite mc_allChampBtnHolder;
		private Sprite mc_inventoryChampBtnHolder;
		
		private UserInterface.Controls.Background.TooltipBackground mc_btnHolderBg;
        #endregion
	}
}
