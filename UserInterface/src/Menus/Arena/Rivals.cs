/*
 * A MenuBase menu that implements IFastAccess and holds a MultiplayerBridge, an int counter named
 * retryNumForAds, a static fast-access map shared by all instances, and an instructions text
 * field.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Newtonsoft.Json;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Controls.GenericAlert;
using UserInterface.Bridges.PlayerProfile;
using Flash = Ixtarex.Engine.UI.Flash;
using UserInterface.Components;

namespace UserInterface.Menus.Arena
{
	public class Rivals : MenuBase, IFastAccess
	{
		/// <summary>
		/// An int field, so it starts at 0 for each new Rivals instance.
		/// </summary>
		private int retryNumForAds;
		/// <summary>
		/// The only bridge field this menu holds; nothing shown sets it, so it stays null unless
		/// some code assigns it.
		/// </summary>
		private MultiplayerBridge _mobaBridge;
		/// <summary>
		/// Static, so one map is shared by every Rivals instance rather than held per menu.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rivals()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Init()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Destroy()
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
		protected override void OnFocusIn(object sender, EventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RivalsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RivalsItemTapHandler(object sender, ListViewItemEventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void IncentivizeCallback(object sender, PopUpAnswer args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void IncentivizeRefreshCallback(Game.GameAdsComponent.AdsRequestResponse obj)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetAdStateCallback(Game.GameAdsComponent.AdsRequestResponse obj)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PvpShopTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshData()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		/// <summary>
		/// Has no modifier, so it is private by default.
		/// </summary>
		TextBase tf_instructions;
	}
}
