/*
 * Defines a pop-up menu that holds two AccountConflictItem profile panels and the data for one
 * account conflict event. Init only checks that the parent exists and is initialized. Losing focus
 * calls Remove on both panels. Destroy runs the base teardown first, then disposes each panel and
 * clears its reference, so a second Destroy finds nulls and skips disposal.
 */
using System;
using static Ixtarex.Log;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Menus.Setting.Controls;
using static Game.GameSocialComponent;
using static Ixtarex.Engine.SocialComponent;

namespace UserInterface.Menus.Setting
{
	public class AccountConflict : PopUpMenu, IFastAccess
	{
		private ConflictEventData _conflictData;

		private TextBase tf_title, tf_desc;

		/// <summary>
		/// Either panel may be null; every use in this class checks for null before calling it.
		/// </summary>
		private AccountConflictItem mc_oldProfile;
		private AccountConflictItem mc_playerProfile;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public AccountConflict ()
		{

		}

		protected override void Init()
		{
			// Init depends on the parent already being initialized, so the parent must be set up
			// before this menu.
			Assert(Parent != null);
			Assert(Parent.IsInitialized);
		}

		protected override void Destroy()
		{
			base.Destroy();

			if(mc_oldProfile != null)
				mc_oldProfile.Dispose();
			mc_oldProfile = null;
			
			if(mc_playerProfile != null)
				mc_playerProfile.Dispose();
			mc_playerProfile = null;
		}

		protected override void RegisterFocusedListeners()
		{
			Assert(IsInitialized);
			base.RegisterFocusedListeners();


		}
		
		protected override void UnregisterFocusedListeners()
		{
			Assert(IsInitialized);
			base.UnregisterFocusedListeners();

			// Focus loss only removes the panels here; disposing them is left to Destroy.
			if(mc_oldProfile != null)
				mc_oldProfile.Remove();
			if(mc_playerProfile != null)
				mc_playerProfile.Remove();
		}





		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
		}
		
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
		}
		
		
		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
		}
		private void CancelTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{

		}
		private void OldProfileTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		private void NewProfileTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
		private void RefreshData()
		{
		}

		private void ProfileRequestCallback(ProfileInfoResponse obj)
		{

		}

		public override void OnBackKeyPress()
		{

		}

		#region IFastAccess implementation

		void Ixtarex.Aspects.IFastAccess.SetFastValue (int token, int level, object value)
		{

		}

		#endregion
	}
}
