/*
 * Declares RewardsParams, which holds a reward list, a gear reward and two flags, and Rewards, a
 * MenuBase screen that keeps the same kinds of values in its own fields. Rewards also keeps boost,
 * timer and incentivized-multiplier state, nine integer delays and the display objects it works
 * with. Its lifecycle arrives through MenuBase overrides: Init, Destroy, push, pop, focus in and
 * out, and focused listener registration. List, touch, popup and tween events arrive through
 * handlers whose signatures match those event shapes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Menus.Shop;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Media;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Controls.Rewards
{
    	/// <summary>
    	/// Its four public fields line up one to one with the four constructor parameters. None is
    	/// readonly, so any holder can overwrite them after construction.
    	/// </summary>
    	public class RewardsParams
	{
		public List<RewardVO> Rewards;
		public bool ShowBooster;
		/// <summary>
		/// Shares the RewardVO type with the entries of Rewards, but is held in its own field
		/// rather than inside the list.
		/// </summary>
		public RewardVO GearReward;
		public bool UseSpeedStone;
		/// <summary>
		/// Only rewards is required. When omitted, showBooster and useSpeedStone default to false
		/// and gearReward to null. These defaults are copied into call sites at compile time.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RewardsParams(List<RewardVO> rewards, bool showBooster = false, RewardVO gearReward = null, bool useSpeedStone = false)
		{
		}
	}

	/// <summary>
	/// Base reward screen. RewardItemsItemDataHandler, RewardItemTapHandler,
	/// CloseBtnTouchEndHandler, RefreshData and PlayRays are virtual and may be replaced by
	/// subclasses. SelectiveRewards overrides all but PlayRays.
	/// </summary>
	public class Rewards : MenuBase, IFastAccess
	{
		/// <summary>
		/// Public fields, so any holder of the screen can change these flags directly, not only
		/// RewardsParams handling.
		/// </summary>
		public bool _showBooster;
		public bool _useSpeedStones;
		private InventoryBridge _inventoryBridge;
		/// <summary>
		/// Protected, so SelectiveRewards works with this same list rather than a copy of its own.
		/// </summary>
		protected List<RewardVO> _rewards;
		/// <summary>
		/// Kept apart from _rewards, so the gear reward has a slot of its own even though it has
		/// the same type as the list entries.
		/// </summary>
		private RewardVO _gearReward;
		private List<PlayerBoost> _playerBoosts;
		private bool isSkipped;
		private int secondsToClose;
		private bool _isIncentivizedShown;
		private bool _hasDoubledRewards;
		/// <summary>
		/// Nullable, so "no multiplier" (null) stays distinct from every real value, including 1
		/// and 0.
		/// </summary>
		private float? _incentivizedMultiplier;
		private bool _isRewardsDetailsShown;
		/// <summary>
		/// Held in a field rather than a local, so the same tween object stays reachable from every
		/// instance method after the method that sets it returns.
		/// </summary>
		private TweenLite tick_timer;
		/// <summary>
		/// Nine int delay fields, each paired with a set-only DELAY_FOR_* property of the same
		/// name. As fields, each reads 0 until it is assigned.
		/// </summary>
		private int _DELAY_FOR_CHEST_TRANSITION;
		private int _DELAY_FOR_LINE_FLASH;
		private int _DELAY_FOR_LINE_PULSE;
		private int _DELAY_FOR_SCREEN_FLASH;
		private int _DELAY_FOR_TITLE_TRANSITION;
		private int _DELAY_FOR_TITLE_FLASH;
		private int _DELAY_FOR_RAYS;
		private int _DELAY_FOR_GEAR_INFO;
		private int _DELAY_FOR_BUTTION_TRANSITION;
		/// <summary>
		/// An unassigned Action field is null, so until Callback is set this holds no delegate.
		/// </summary>
		private Action _callback;
		private Sprite mc_titleHolder;
		/// <summary>
		/// Protected, like mc_vfxTriangle and mc_vfxRay, so SelectiveRewards and any other subclass
		/// can reach it. The other display fields are private.
		/// </summary>
		protected TextBase tf_title;
		private Sprite mc_btnHolder;
		private Sprite mc_screenFlash;
		private BitmapBase mc_glowLine;
		private Sprite mc_chestHolder;
		private Sprite mc_chestTop;
		private Sprite mc_chestBottom;
		/// <summary>
		/// Protected, so an override of the virtual PlayRays can still reach mc_vfxTriangle and
		/// mc_vfxRay, as it cannot the private mc_vfxLinePulse.
		/// </summary>
		protected WorldDisplay mc_vfxTriangle;
		protected WorldDisplay mc_vfxRay;
		private WorldDisplay mc_vfxLinePulse;
		private TextBase tf_autoReplayNote;
		private Sprite mc_gearInfo;
		/// <summary>
		/// Static and private, so one map serves every Rewards instance. Subclasses do not see it
		/// and declare their own.
		/// </summary>
		private static global::System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// The DELAY_FOR_* properties and Callback are set-only, while their _DELAY_FOR_* and
		/// _callback fields are private. Callers and subclasses can write these values but cannot
		/// read them back.
		/// </summary>
		public int DELAY_FOR_LINE_PULSE
		{
			// A set-only property rejects compound assignment, so DELAY_FOR_LINE_PULSE += 100 does
			// not compile. Callers must assign the full value.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int DELAY_FOR_LINE_FLASH
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int DELAY_FOR_SCREEN_FLASH
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int DELAY_FOR_CHEST_TRANSITION
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int DELAY_FOR_TITLE_TRANSITION
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int DELAY_FOR_TITLE_FLASH
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int DELAY_FOR_RAYS
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int DELAY_FOR_GEAR_INFO
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int DELAY_FOR_BUTTION_TRANSITION
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public Action Callback
		{
			// With no getter, Callback += handler does not compile. A caller can only assign a
			// whole delegate, combined beforehand if several are needed.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// SelectiveRewards declares a parameterless constructor with no explicit base call, so
		/// constructing one runs this constructor first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rewards()
		{
		}

		/// <summary>
		/// SelectiveRewards overrides Init again, so for its instances this version runs only if
		/// that override calls base.Init.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Init()
		{
		}

		/// <summary>
		/// SelectiveRewards does not override Destroy, OnPop, OnFocusIn or OnFocusOut, so these
		/// versions run for both screen types.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Destroy()
		{
		}

		/// <summary>
		/// This method and UnregisterFocusedListeners are both overridden in SelectiveRewards. A
		/// change to one side of the pair there should keep the two in step.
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnFocusOut(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Private, so unlike RewardItemsItemDataHandler it cannot be replaced by a subclass. It
		/// shares the (object, ListViewItemEventArgs) shape with GearStatsItemDataHandler.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ListBoostersItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void RewardItemsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void RewardItemTapHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClearScreen()
		{
		}

		/// <summary>
		/// Can be called with no argument, in which case param is null. Close takes the same
		/// optional object parameter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowIncentivizedRewards(object param = null)
		{
		}

		/// <summary>
		/// A call that omits the argument passes false for watchedAd.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void IncentivizeCallback(bool watchedAd = false)
		{
		}

		/// <summary>
		/// SkipTouchEndHandler and GearSellTouchEndHandler are private with the same TouchEventArgs
		/// shape as the virtual CloseBtnTouchEndHandler. Only the close handler can be overridden.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SkipTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAnimationUpdate(ITween tween, object param)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GearSellTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GearSellConfirmationHandler(object sender, PopUpAnswer args)
		{
		}

		/// <summary>
		/// Takes a UserInterfaceRequestResponse rather than event arguments, so it fits a
		/// request-completion delegate rather than a touch or popup event.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GearSellCallbackHandler(UserInterfaceRequestResponse obj)
		{
		}

		/// <summary>
		/// Public and not overridden in SelectiveRewards, so both screen types share this back-key
		/// handling.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnBackKeyPress()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void RefreshData()
		{
		}

		/// <summary>
		/// This private PlayAnimation takes a tween and a parameter. It is unrelated to the public
		/// parameterless PlayAnimation of SimpleReward, since the two live on separate classes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PlayAnimation(ITween t, object o)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PlayChestAppearance()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PlayLinePulse()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PlayLineFlash()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PlayScreenFlash()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PlayChestTransition()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PlayTitleTransition()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PlayTitleFlash()
		{
		}

		/// <summary>
		/// The only virtual member among the Play* methods. SelectiveRewards leaves it as is, so
		/// both screen types share it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void PlayRays()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PlayButtonTransition()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PlayGearInfo()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Close(object param = null)
		{
		}

		/// <summary>
		/// Shares the (ITween tween, object param) signature with OnAnimationUpdate, PlayAnimation
		/// and the ten OnAnimationStep methods, so any of them fits a delegate of that shape.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTimerUpdateHandler(ITween tween, object param)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GearStatsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		/// <summary>
		/// OnAnimationStep1 through OnAnimationStep10 are all private and share one tween callback
		/// signature. Subclasses can neither call nor replace them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAnimationStep1(ITween tween, object param)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAnimationStep2(ITween tween, object param)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAnimationStep3(ITween tween, object param)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAnimationStep4(ITween tween, object param)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAnimationStep5(ITween tween, object param)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAnimationStep6(ITween tween, object param)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAnimationStep7(ITween tween, object param)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAnimationStep8(ITween tween, object param)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAnimationStep9(ITween tween, object param)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAnimationStep10(ITween tween, object param)
		{
		}

		/// <summary>
		/// This is an explicit interface implementation, so it is reachable only through an
		/// IFastAccess reference. SelectiveRewards supplies its own, which replaces this one for
		/// its instances.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
