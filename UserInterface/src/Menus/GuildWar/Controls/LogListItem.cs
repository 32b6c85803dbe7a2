/*
 * Declares a battle log row: a sprite holding the player's and the opponent's name and guild
 * texts, a result text and its background, an attack icon and a versus graphic, plus the BattleLog
 * it stands for.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Utilities;
using UserInterface.Managers;

namespace UserInterface.Menus.GuildWar.Controls
{
	[Implements(typeof(IFastAccess))]
	[FastAccess]
	internal class LogListItem : Sprite
	{
		public Rectangle BoundsRect
		{
			get;
			private set;
		}

		/// <summary>
		/// The getter is private, so only this class can read the log, while any code in the
		/// assembly can assign it.
		/// </summary>
		internal BattleLog Data
		{
			private get;
			set;
		}

		#region UI Design elements
		protected BitmapBase mc_background;
		private TextBase tf_playerName;
		private TextBase tf_playerGuild;
		protected TextBase tf_result;
		private BitmapBase mc_attackIcon;
		protected TextBase tf_opponentName;
		protected TextBase tf_opponentGuild;
		protected Sprite mc_vs;
		private BitmapBase vfx_vs;
		protected BitmapBase resultBg;
		#endregion

		public LogListItem()
		{

		}

		private void AddedToStageHandler(object sender, EventArgs e)
		{
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
		}

		private void resultItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		private void DetailsTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{

		}

		/// <summary>
		/// This method is virtual and several display fields are protected, so a derived row can
		/// redraw them using the given RootManager.
		/// </summary>
		internal virtual void RefreshDisplay(RootManager root)
		{

		}
	}
}
