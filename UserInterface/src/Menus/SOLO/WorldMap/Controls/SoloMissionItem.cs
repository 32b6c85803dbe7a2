/*
 * Displays one mission entry on the solo world map: it holds mission and scenario data and shows a
 * mission number along with disabled, lock and background clips. StartGame and RefreshDisplay are
 * virtual so subclasses can change how a mission starts and redraws.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls.StarComponent;
using UserInterface.Menus;
using UserInterface.Menus.SOLO.WorldMap;

namespace UserInterface.Menus.SOLO.WorldMap.Controls
{
	public class SoloMissionItem : Sprite, IFastAccess
	{
		public MissionVO MissionVO
		{
			set { }
		}
		public ScenarioVO ScenarioVO;
		/// <summary>
		/// Starts as a new MissionVO, so the item holds mission data even before MissionVO is set.
		/// </summary>
		private MissionVO _missionVO = new MissionVO();
		protected TextBase tf_missionNum;
		protected Sprite mc_disabled;
		protected Sprite mc_lock;
		protected Sprite mc_background;

		public SoloMissionItem()
		{
		}

		private void AddedToStageHandler(object sender, EventArgs e)
		{
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
		}
		
		private void BattleBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		protected virtual void StartGame()
		{
		}

		private void EnemiesItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		protected virtual void RefreshDisplay()
		{
		}

		private void RefreshData()
		{
		}

		/// <summary>
		/// Explicit implementation, reachable only through an IFastAccess reference.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

	}
}
