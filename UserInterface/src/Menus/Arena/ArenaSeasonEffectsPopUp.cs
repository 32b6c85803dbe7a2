/*
 * A pop-up menu that implements IFastAccess and holds a two-level map of stat values by string key
 * and stat type, a static fast-access map shared by all instances, and a title text field.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Arena.Controls;

namespace UserInterface.Menus.Arena
{
	public class ArenaSeasonEffectsPopUp : PopUpMenu, IFastAccess
	{
		/// <summary>
		/// Two levels: an outer string key, and under each key its own dictionary mapping a
		/// Game.Stats.Type to a StatValue; because each key has a separate inner dictionary, two
		/// keys can hold different stats.
		/// </summary>
		private Dictionary<string, Dictionary<Game.Stats.Type, StatValue>> _seasonBonuses;
		/// <summary>
		/// Static, so every instance of this pop-up shares one map.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ArenaSeasonEffectsPopUp()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Init()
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
		protected override void OnFocusOut(object sender, EventArgs e)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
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
		private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EffectsItemDataHandler(object sender, ListViewItemEventArgs e)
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
		TextBase tf_title;
	}
}
