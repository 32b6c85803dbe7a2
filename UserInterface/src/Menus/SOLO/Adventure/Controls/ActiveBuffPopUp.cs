/*
 * ActiveBuffPopUpParam holds a list of player boosts. ActiveBuffPopUp keeps only the stat boosts
 * for soft currency, XP and drop rate, sets its title and description from localization keys, and
 * plays its push animation. While it has focus it stops touch ends that land on it.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;
using UserInterface.Managers;


using Game;
using UserInterface.Bridges;
using static Game.PlayerProfileComponent;

namespace UserInterface.Menus.SOLO.Adventure.Controls
{
	/// <summary>
	/// Param for Active Buff popup.
	/// </summary>
	public class ActiveBuffPopUpParam
	{
		public List<PlayerBoost> PlayerBoosts = new  List<PlayerBoost>();
	}

	public class ActiveBuffPopUp : PopUpMenu
	{
		#region MEMBERS

		private ActiveBuffPopUpParam _param = null;

		#endregion

		#region CHILDREN

		private TextBase tf_title;
		private TextBase tf_desc;
		#endregion

		private List<PlayerBoost> _playerBoosts;

		#region CONSTRUCTOR
		public ActiveBuffPopUp()
		{}
		#endregion

		#region FUNCTIONS

		protected override void Init()
		{}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			PushAnimation();

			base.OnPush(sender, e);
		}

		protected override void OnPop(object sender, System.EventArgs e)
		{
			base.OnPop(sender, e);
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);
		}

		protected override void OnFocusOut(object sender, System.EventArgs e)
		{
			base.OnFocusOut(sender, e);
		}

		/// <summary>
		/// Builds a fresh list, so the argument is never changed and any earlier filtered list is
		/// replaced. A boost is kept only if it is a PlayerStatBoostModifier of one of the three
		/// types. PushAnimation also runs in OnPush, so a popup initialised and then pushed plays
		/// it twice.
		/// </summary>
		public void Init(List<PlayerBoost> playerBoosts)
		{					
			_playerBoosts = new List<PlayerBoost>();

			foreach(Game.PlayerBoost boost in playerBoosts)
			{
				if(boost is PlayerStatBoostModifier modifier && (modifier.Type == PlayerStats.Type.SoftCurrencyBoost || modifier.Type == PlayerStats.Type.XPBoost || modifier.Type == PlayerStats.Type.DropRateBoost))
				{
					_playerBoosts.Add(boost);
				}
			}

			PushAnimation();
		}

		/// <summary>
		/// The stringId is a localization key, not display text.
		/// </summary>
		public void SetTitle(string stringId)
		{
			tf_title.SetText(LocalizationManager.GetString(stringId), true);
		}

		public void SetDesc(string stringId)
		{
			tf_desc.SetText(LocalizationManager.GetString(stringId), true);
		}

		/// <summary>
		/// The listener exists only while the popup has focus and is removed in
		/// UnregisterFocusedListeners.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			TouchEnd += TouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			TouchEnd -= TouchEndHandler;
		}

		private void TouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			// Keeps touches that end on the popup from reaching listeners behind it.
			touchEvent.StopImmediatePropagation();
		}

		#endregion
	}
}
