using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Managers;
using UMath = Ixtarex.Engine.Math.Ixtarex.Math;

namespace UserInterface.Menus.GuildWar.Controls
{
	/// <summary>
	/// Map of guild war opponents, with one node per entry in list_nodes.
	/// </summary>
	[Implements(typeof(IFastAccess))]
	[FastAccess]
	internal class GuildwarMap : ContainerBase
	{
		private TiledBitmap mc_background;
		private Sprite mc_ScrollPaneMask;
		private Sprite mc_nodesHolder;

		private List<GuildwarMapNode> list_nodes;

		public List<Game.PlayerProfileComponent.GuildwarOpponent> ListOpponent {
			set{
			}
		}

		public GuildwarMap() : base()
		{
		}

		protected override void Init()
		{
			base.Init();
			// Created in Init, so the list exists before Show is called.
			list_nodes = new System.Collections.Generic.List<GuildwarMapNode>();
		}

		public override void Show()
		{
			// Resign flags are reset only in the listed statuses. Any other status keeps them, and
			// the display is refreshed in every case.
			EGuildWarStatus warStatus = GuildWarManager.Instance.GetWarStatus (PlayerProfileBridge.Instance.GetServerTime());
			if (warStatus == EGuildWarStatus.MATCHUP ||
				warStatus == EGuildWarStatus.WARNING ||
				warStatus == EGuildWarStatus.WAR ||
				warStatus == EGuildWarStatus.COMPLETED ||
				warStatus == EGuildWarStatus.REWARDING ||
				warStatus == EGuildWarStatus.PREPARATION)
				foreach (Game.PlayerProfileComponent.GuildwarOpponent master in GuildWarManager.Instance.ListData) {
					// Null entries in the manager's list are skipped.
					if (master != null)
						master.Resign = false;
				}
			
			this.RefreshDisplay();
		}

		private void RefreshDisplay()
		{
		}

		private void ScrollPaneScrollHandler(object sender)
		{
		}
	}
}
