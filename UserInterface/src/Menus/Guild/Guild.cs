/*
 * Guild landing menu with two buttons: one pushes the CreateGuild menu and the other the JoinGuild
 * menu onto the shared menu stack. Listeners are attached and detached in pairs by the
 * focused-listener overrides, and regaining focus hides the throbber.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Guild
{
	[Aspect]
	class Guild : MenuBase
	{
		private ButtonBase btn_action;
		private ButtonBase btn_JoinGuild;

		public Guild ()
		: base()
		{
		}

		#region Events, Handlers and Callbacks
		protected override void Init()
		{
			base.Init ();
			ViewId = "Guild";
		}
		
		protected override void RegisterFocusedListeners ()
		{
			btn_action.TouchEnd += CreateTouchEndHandler;
			btn_JoinGuild.TouchEnd += JoinTouchEndHandler;
		}
		
		protected override void UnregisterFocusedListeners ()
		{
			btn_action.TouchEnd -= CreateTouchEndHandler;
			btn_JoinGuild.TouchEnd -= JoinTouchEndHandler;
		}
		
		protected override void OnFocusIn (System.Object sender, System.EventArgs e)
		{
			base.OnFocusIn (sender, e);
			Root.GlobalEventDispatcher.DispatchOnThrobberHide();
		}
		
		protected override void OnPush (System.Object sender, MenuEventArgs e)
		{
			base.OnPush (sender, e);
		}

		protected override void Destroy()
		{
			base.Destroy();
		}
		
		private void CreateTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The target type is looked up by its full name string, so renaming or moving the
			// CreateGuild class means updating this string; Type.GetType returns null when no such
			// type is found.
			Managers.RootManager.Instance.MenuStack.Push(Type.GetType("UserInterface.Menus.Guild.CreateGuild"));
		}
		
		private void JoinTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Managers.RootManager.Instance.MenuStack.Push(Type.GetType("UserInterface.Menus.Guild.JoinGuild"));
		}
		#endregion
	}
}
