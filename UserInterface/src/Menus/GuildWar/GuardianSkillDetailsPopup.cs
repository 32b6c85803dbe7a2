/*
 * A PopUpMenu that overrides the Init, Destroy, OnPush and OnFocusIn lifecycle members and the
 * paired focused-listener registration methods. It keeps a skill id string, a list of SkillUpData
 * with an int detail level, and text fields for the title, skill name, level, description, bonus
 * description, cooldown and stats label. List-view item events arrive at skillUpListItemData, and
 * RefreshData is a private parameterless method.
 */
namespace UserInterface.Menus.GuildWar
{
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.OnlinePlatform;
	using Ixtarex.Util;
	using System;
	using System.Collections.Generic;
	using Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using UserInterface.Components;
	using UserInterface.Managers;
	using Game;
	using Ixtarex.Aspects;
	
	internal class GuardianSkillDetailsPopup : UserInterface.Components.PopUpMenu, Ixtarex.Aspects.IFastAccess
	{
		public GuardianSkillDetailsPopup()
		{
		}

		protected override void Init()
		{
		}

		protected override void Destroy()
		{
		}

		protected override void RegisterFocusedListeners()
		{
		}

		protected override void UnregisterFocusedListeners()
		{
		}

		/// <summary>
		/// Receives MenuEventArgs from the menu system when the popup is pushed.
		/// </summary>
		protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
		{
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Handles ListViewItemEventArgs for the items placed under mc_skillUpsHolder's list.
		/// </summary>
		private void skillUpListItemData(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
		{
		}

		private void CloseBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
		}

		private void RefreshData()
		{
		}

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		private string _skillId;
		/// <summary>
		/// A private field despite its PascalCase name; it holds Game.SkillUpData entries.
		/// </summary>
		private System.Collections.Generic.List<Game.SkillUpData> DetailsSkillUpData;
		private int SkillDetailLevel;
		private UserInterface.Components.TextBase tf_title;
		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_skillUpsHolder;
		private UserInterface.Components.TextBase tf_statsLabel;
		private UserInterface.Components.TextBase tf_skillName;
		private UserInterface.Components.TextBase tf_skillLevel;
		/// <summary>
		/// Sprite container separate from the description text fields that follow it.
		/// </summary>
		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_descriptionHolder;
		private UserInterface.Components.TextBase tf_skillDescription;
		private UserInterface.Components.TextBase tf_skillDescription_bonus;
		private UserInterface.Components.TextBase tf_skillCooldown;
		private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
	}
}
