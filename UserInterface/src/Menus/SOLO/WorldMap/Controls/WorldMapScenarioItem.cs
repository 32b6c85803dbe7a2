/*
 * Displays a scenario card on the world map with a background, lock and disabled clips, scenario
 * and mission names and a description, stars, a news icon, a close button and paths drawn from the
 * Pathway points. Through IVFXPlayable it plays effects into a holder and keeps the instances in a
 * list; it can also switch clips, play a background effect and a first-entrance animation.
 * Difficulty, tier and the current mission are set through public members, and handlers are
 * attached and detached through AddHandlers and RemoveHandlers.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using System.Collections.Generic;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.StarComponent;
using UserInterface.Utilities;

namespace UserInterface.Menus.SOLO.WorldMap.Controls
{
	public class WorldMapScenarioItem : Sprite, IVFXPlayable, IFastAccess
	{
		/// <summary>
		/// Raised when the close button is tapped.
		/// </summary>
		public event EventDelegate OnClose;

		private VFXManager _vfxManager;

		/// <summary>
		/// Static, so one width range is shared by every card.
		/// </summary>
		internal static float BG_WIDTH_MAX;
		internal static float BG_WIDTH_MIN;

		private float _bgWidth;
		private float _bgHeight;
		protected uint _bgColor;
		protected Difficulty _difficulty;
		private bool _isOpen;
		protected ScenarioVO _scenarioVO;

		private Sprite mc_paths;
		private Sprite mc_holder;
		private Sprite mc_background;
		private Sprite mc_mask;
		private Sprite mc_frame;
		private Sprite mc_disabled;
		private Sprite mc_lock;
		protected BitmapBase mc_bitmap;
		private TextBase tf_scenarioName;
		private TextBase tf_missionName;
		private TextBase tf_missionDesc;
		private LinearStarComponent mc_starComp;
		private NewsIcon mc_somethingNewIcon;
		private WorldDisplay mc_vfxHolder;
		/// <summary>
		/// Holds every effect instance currently played on this card.
		/// </summary>
		private List<VFX> list_vfxInstances;
		private Sprite btn_close;
		private string[] _difficultyLocIds;

		public VFXManager VfxManager
		{
			set { }
		}
		/// <summary>
		/// The ComponentModel Category groups Pathway and ReDrawTrigger under "_PATHWAY_" in
		/// property editors.
		/// </summary>
		[System.ComponentModel.Category("_PATHWAY_")]
		public Vector2[] Pathway
		{
			set { }
		}
		[System.ComponentModel.Category("_PATHWAY_")]
		public bool ReDrawTrigger
		{
			set { }
		}
		public float BgWidth
		{
			set { }
		}

		public bool IsOpen
		{
			set { }
		}

		public ScenarioVO ScenarioVO
		{
			set { }
		}

		public int Tier
		{
			set { }
		}
		public bool UpdatesDisplay {
			private set;
			get;
		}

		public Sprite AssetLock {
			private set;
			get;
		}

		public Sprite AssetDisabledBG {
			private set;
			get;
		}

		public Sprite AssetHolder {
			private set;
			get;
		}

		public Sprite AssetMask {
			private set;
			get;
		}



		public WorldMapScenarioItem()
		{
		}

		protected virtual void Init()
		{
		}
		
		private void MissionItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
		}

		private void MissionItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
		}
		
		protected virtual void DifficultyTouchEndHandler(object sender, TouchEventArgs touchEven)
		{
		}

		private void LoreBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
		private void DropInfoBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
		private void MissionItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}
		
		private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
		/// <summary>
		/// Ends the touch at this target, so neither ancestors nor later listeners receive it.
		/// </summary>
		private void TouchTapBlocker(object sender, TouchEventArgs touchEvent)
		{
			touchEvent.StopImmediatePropagation();
		}

		protected virtual void RefreshBackground()
		{
		}

		public void PlayBackgroundVFX()
		{
		}

		/// <summary>
		/// isLoop tells whether the new clip repeats.
		/// </summary>
		public void ChangeVFXClip(string clipName, bool isLoop)
		{
		}

		private void AddHandlers()
		{
		}

		private void RemoveHandlers()
		{
		}

		public void RefreshNewsIcon(bool isShown)
		{
		}

		public void RefreshControls()
		{
		}
		
		private void DrawPaths()
		{
		}

		public void SetCurrentMission()
		{
		}
		
		public void PlayFirstEntranceAnimation()
		{
		}

		public void SetDifficulty(Difficulty diff)
		{
		}

		private void RefreshMissionItemPositions()
		{
		}

		/// <summary>
		/// Every parameter after the name has a default: position 0,0, scale 100, no rotation and
		/// no manager.
		/// </summary>
		public void PlayVFX(string filename, float posX = 0f, float posY = 0f, float scale = 100f, float rotationX = 0f, float rotationY = 0f, VFXManager vfxManager = null)
		{
		}
		
		/// <summary>
		/// A call with exactly a name, x, y and scale binds to this overload, because C# prefers
		/// the candidate that needs no omitted optional arguments.
		/// </summary>
		public void PlayVFX(string filename, float posX, float posY, float scale)
		{
		}

		public void ReleaseVFX()
		{
		}

		static WorldMapScenarioItem()
		{
		}

		/// <summary>
		/// Explicit implementation, callable only through an IFastAccess reference.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

	}
}
