/*
 * Pop-up that presents a level reward after a victory, holding a title, a gear holder, a scroll
 * holder with its amount text, and a screen sprite. Setting Reward stores the LevelRewardData and
 * immediately calls RefreshDisplay, so the view is redrawn on each assignment.
 */
using System.Collections.Generic;

using Game;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.ActionResult.Controls
{
	public class VictoryRewardPopUp : PopUp, IFastAccess
	{
		/// <summary>
		/// The latest reward assigned; it is written only through the Reward setter.
		/// </summary>
		private LevelRewardData _reward;

		public LevelRewardData Reward
		{
			set
			{
				_reward = value;
				RefreshDisplay();
			}
		}

		private UserInterface.Components.TextBase tf_title;

		/// <summary>
		/// Gear rewards are shown through the VictoryRewardGearStats control, which fills itself
		/// from a GearVO.
		/// </summary>
		private VictoryRewardGearStats mc_gearHolder;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_scrollHolder;

		private UserInterface.Components.TextBase tf_scrollAmount;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_screen;

		public VictoryRewardPopUp ()
		{
			
		}

		protected override void RegisterEventListeners()
		{
			
		}

		public override void Show()
		{
			
		}

		private void CloseTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			
		}

		private void RefreshDisplay()
		{
			
		}

		#region FastAccessMaps


		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		#endregion
	}
}
