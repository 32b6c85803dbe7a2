/*
 * Specializes LogListItem with a reward text field and a reward icon bitmap. It overrides
 * RefreshDisplay, which takes the RootManager as its input, and declares handlers for
 * added-to-stage, removed-from-stage and upgrade-button touch-end events.
 */
namespace UserInterface.Menus.GuildWar.Controls
{
	using System;
	using System.Collections.Generic;
	using UserInterface.Components;
	using Game;
	using Ixtarex.Util;
	using Ixtarex.Engine.UI.Flash.Display;
	using Newtonsoft.Json.Linq;
	using UserInterface.Managers;
	using Ixtarex.OnlinePlatform;
	using Utilities;
	using Ixtarex.Aspects;
	
	internal class DefenseLogListItem : UserInterface.Menus.GuildWar.Controls.LogListItem, Ixtarex.Aspects.IFastAccess
	{
		public DefenseLogListItem()
		{
		}

		private void OnAddedToStageHandler(object sender, System.EventArgs e)
		{
		}

		private void onRemovedFromStageHandler(object sender, System.EventArgs e)
		{
		}

		private void UpgradeButtonTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
		}

		/// <summary>
		/// Declared internal override, so it replaces the LogListItem version and is visible only
		/// inside this assembly.
		/// </summary>
		internal override void RefreshDisplay(UserInterface.Managers.RootManager root)
		{
		}

		/// <summary>
		/// Explicit IFastAccess member: it cannot be called through a DefenseLogListItem reference.
		/// </summary>
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		private TextBase tf_reward;
		private BitmapBase mc_rewardIcon;
		/// <summary>
		/// Static: all instances of this list item share one map.
		/// </summary>
		private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
	}
}
