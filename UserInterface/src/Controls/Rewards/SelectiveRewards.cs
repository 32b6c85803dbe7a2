/*
 * Declares a screen control that derives from Rewards and implements IFastAccess. It overrides the
 * base class's init, focused-listener registration and unregistration, push, reward item tap, item
 * data, refresh and close-button handlers. It adds its own select and deselect handlers for list
 * items, and an async void method for sending selection info.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.GenericAlert;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Controls.Rewards
{
    	public class SelectiveRewards : Rewards, IFastAccess
	{
		/// <summary>
		/// SelectiveRewardsParams declares no members, so this field carries only an instance
		/// reference.
		/// </summary>
		private SelectiveRewardsParams _param;
		/// <summary>
		/// Explicit interface implementation, so SetFastValue can be called only through an
		/// IFastAccess reference, not through a SelectiveRewards variable.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		/// <summary>
		/// Static, so one map is shared by every SelectiveRewards instance rather than held per
		/// screen.
		/// </summary>
		private static global::System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPush(object sender, MenuEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RewardsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RewardsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RewardItemTapHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RewardItemsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RefreshData()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		/// <summary>
		/// Being async void, it returns no task, so callers cannot await it or observe its
		/// exceptions through a task.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void SendSelectionInfo()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SelectiveRewards()
		{
		}
	}

	/// <summary>
	/// What the selective reward screen is pushed with.
	/// </summary>
	public class SelectiveRewardsParams
	{
	}
}
