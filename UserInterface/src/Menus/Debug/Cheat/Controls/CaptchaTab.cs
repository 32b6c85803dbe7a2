/*
 * A ContainerBase tab that holds a list of ChampionVO entries, a ChampionFilter, inventory and
 * captcha bridges, a captcha id, an answer list of string/int pairs and a question text field. It
 * has list-view handlers for champion data refresh, selection and deselection, plus two touch-end
 * handlers. RefreshData takes an optional list of string/int pairs, and AddPuzzleEntry takes a
 * single pair of the same shape as each answer element.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Captcha;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Menus.Arena.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.Debug.Cheat.Controls
{
	using Ixtarex.Aspects;
	using UserInterface.Components;
	using UserInterface.Controls.CommonMisc;
	using UserInterface.Menus.Shop.Controls;
	internal class CaptchaTab : ContainerBase
	{
		#region protected variables
		protected List<ChampionVO> _championList;
		private CaptchaBridge _captchaBridge;
		protected InventoryBridge _inventoryBridge;
		protected ChampionFilter _championFilter;
		private string _captchaId;
		/// <summary>
		/// _answer is protected, like _championList, _inventoryBridge and _championFilter, so
		/// subclasses can reach them; _captchaBridge and _captchaId stay private to this class.
		/// </summary>
		protected List<KeyValuePair<string, int>> _answer;
		#endregion

		#region constructor and the init destroy methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CaptchaTab()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Init()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Destroy()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RegisterEventListeners()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnregisterEventListeners()
		{
		}
		#endregion

		#region the event handlers
		[MethodImpl(MethodImplOptions.NoInlining)]
		private	void OnChampionsItemDataRefreshed(object sender, ListViewItemEventArgs e)
		{
		}
			
		[MethodImpl(MethodImplOptions.NoInlining)]
		private	void OnChampionsItemSelected(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private	void OnChampionsItemDeselected(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CaptchaBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ValidateBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		#endregion

		#region the private methods
		/// <summary>
		/// heroesPuzzle defaults to null, so RefreshData() with no argument is a valid call; its
		/// element type matches both _answer and AddPuzzleEntry's parameter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshData(List<KeyValuePair<string, int>> heroesPuzzle = null)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddPuzzleEntry (KeyValuePair<string, int> e)
		{
		}
		#endregion

		#region the UI
		private TextBase tf_question;
        #endregion
	}
}
