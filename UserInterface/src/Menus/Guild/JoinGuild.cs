/*
 * Searches teams by the typed name and joins the one tapped. The search button's handler, hooked
 * in the focused-listener methods, awaits the clan component and sends the input text under
 * "keywords". A successful response replaces the holder's rows with one GuildSearchInfo row per
 * returned clan, each wired to join its clan. A successful join pops this menu; failed responses
 * leave the screen as it was.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;
using UserInterface.Components;
using UserInterface.Menus.Guild.Controls;
using Game;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Guild
{
	/// <summary>
	/// Team search that the team hub's join button pushes: the teams the clan service finds for
	/// the typed name, one GuildSearchInfo row each; a tap on a row joins that team.
	/// </summary>
	[Aspect]
	class JoinGuild : MenuBase
	{
		private TextBase tf_searchInput;
		private ButtonBase btn_search;
		private Sprite mc_guildHolder;

		public JoinGuild ()
		: base()
		{
		}

		protected override void Init()
		{
			base.Init ();
			ViewId = "JoinGuild";
		}

		#region Events, Handlers and Callbacks
		protected override void RegisterFocusedListeners ()
		{
			btn_search.TouchEnd += SearchTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners ()
		{
			btn_search.TouchEnd -= SearchTouchEndHandler;
		}

		private async void SearchTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			GameClanComponent guildComponent = await GameClanComponent.instance;
			guildComponent.SearchClan(new Dictionary<string, object> { { "keywords", tf_searchInput.Text } }, SearchGuildCallBack);
		}

		private void SearchGuildCallBack(ClanOperationRequestResponse obj)
		{
			if (obj.Result != ClanOperationResult.Success)
				return;

			// Old rows go before new ones are added, so repeated searches never stack; a failed
			// search keeps the earlier results.
			mc_guildHolder.RemoveAllChildren ();
			foreach (Clan clan in obj.Clans) {
				GuildSearchInfo row = (GuildSearchInfo)Library.CreateInstance (typeof(GuildSearchInfo).FullName, null);
				row.Data = clan;
				row.TouchEnd += GuildTouchEndHandler;
				mc_guildHolder.AddChild (row);
				row.RefreshDisplay ();
			}
		}

		private async void GuildTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			GameClanComponent guildComponent = await GameClanComponent.instance;
			// The sender is the tapped row, whose Data is the clan SearchGuildCallBack gave it.
			guildComponent.JoinClan(((GuildSearchInfo)sender).Data.Id, JoinGuildCallBack);
		}

		private void JoinGuildCallBack(ClanOperationRequestResponse obj)
		{
			if (obj.Result == ClanOperationResult.Success) {
				Root.MenuStack.Pop ();
			}
		}
		#endregion
	}
}
