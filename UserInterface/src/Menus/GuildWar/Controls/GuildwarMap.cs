/*
 * Shows the guild war opponents as a map of nodes, one node for each entry in GuildwarManager's
 * opponent list. Init must run first, because it creates the node list. Show then clears Resign on
 * each opponent during the listed war phases and rebuilds the nodes, reusing the existing ones and
 * creating or disposing only the difference in count.
 */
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
using UMath = Ixtarex.Engine.Math;
using GuildWarManager = Game.GuildwarManager;

namespace UserInterface.Menus.GuildWar.Controls
{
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
			// The list is created here rather than in the constructor, so RefreshDisplay depends
			// on Init having run.
			list_nodes = new System.Collections.Generic.List<GuildwarMapNode>();
		}

		public override void Show()
		{
			EGuildWarStatus warStatus = GuildWarManager.Instance.GetWarStatus (Ixtarex.Engine.GameApplication.Instance.ServerTime);
			// In any of these six phases, each non-null opponent's Resign flag is reset to false
			// before drawing. In any other phase the flags are left unchanged. The display is
			// refreshed in every case.
			if (warStatus == EGuildWarStatus.MATCHUP ||
				warStatus == EGuildWarStatus.WARNING ||
				warStatus == EGuildWarStatus.WAR ||
				warStatus == EGuildWarStatus.COMPLETED ||
				warStatus == EGuildWarStatus.REWARDING ||
				warStatus == EGuildWarStatus.PREPARATION)
				foreach (Game.PlayerProfileComponent.GuildwarOpponent master in GuildWarManager.Instance.ListData) {
					if (master != null)
						master.Resign = false;
				}
			
			this.RefreshDisplay();
		}

		/// <summary>
		/// One node an opponent of the war, in the manager's order, showing its name, level and tier; the
		/// nodes past the opponents are dropped.
		/// </summary>
		private void RefreshDisplay()
		{
			List<Game.PlayerProfileComponent.GuildwarOpponent> opponents = GuildWarManager.Instance.ListData;
			while (list_nodes.Count < opponents.Count)
			{
				GuildwarMapNode node = (GuildwarMapNode)Library.CreateInstance(typeof(GuildwarMapNode).FullName, null);
				mc_nodesHolder.AddChild(node);
				list_nodes.Add(node);
			}
			while (list_nodes.Count > opponents.Count)
			{
				// Nodes are removed from the end, so the remaining indexes still line up with the
				// opponents they showed. Each node is taken off the holder before Dispose is
				// called.
				GuildwarMapNode node = list_nodes[list_nodes.Count - 1];
				list_nodes.RemoveAt(list_nodes.Count - 1);
				mc_nodesHolder.RemoveChild(node);
				node.Dispose();
			}
			for (int i = 0; i < opponents.Count; i++)
			{
				list_nodes[i].OpponentName = opponents[i].Name;
				list_nodes[i].OpponentLevel = opponents[i].Level;
				list_nodes[i].OpponentTier = opponents[i].Tier;
			}
		}

		private void ScrollPaneScrollHandler(object sender)
		{
		}
	}
}
