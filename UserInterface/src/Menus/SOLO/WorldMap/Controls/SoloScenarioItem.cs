/*
 * Displays one scenario card on the solo world map, with a background, a lock and disabled clips,
 * scenario and mission names, a rewards label and a loot list, a star component, a news red dot
 * and a close button. Touch handlers for difficulty, lore, drop info and close, plus a handler for
 * mission list items, are attached and detached through AddHandlers and RemoveHandlers; most are
 * virtual for subclasses. A static list pools SoloMissionItem instances across every card.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.StarComponent;
using UserInterface.Utilities;

namespace UserInterface.Menus.SOLO.WorldMap.Controls
{
	public class SoloScenarioItem : Sprite, IHasRedDot, IFastAccess
	{
		/// <summary>
		/// Raised with no arguments by CloseBtnTouchEndHandler.
		/// </summary>
		public event EventDelegate OnClose;

		/// <summary>
		/// The missionItem pool
		/// </summary>
		internal static List<SoloMissionItem> missionItemPool = new List<SoloMissionItem>();

		/// <summary>
		/// The background width ranges from 160 to 320, and each card starts at the minimum.
		/// </summary>
		internal static float BG_WIDTH_MAX = 320f;
		internal static float BG_WIDTH_MIN = 160f;

		protected float _bgWidth = BG_WIDTH_MIN;
		protected float _bgHeight = 380f;
		/// <summary>
		/// 0xFFFFFF is white in 24-bit RGB.
		/// </summary>
		protected uint  _bgColor = 0xFFFFFF;
		protected float _listWidth = 0f;

		public Difficulty Difficulty;
		/// <summary>
		/// -1 means no mission has been focused yet.
		/// </summary>
		private int _lastFocusedMissionIndex = -1;

		public int FocusedMissionIndex
		{
			set { }
		}

		private bool _isOpen = false;

		public virtual float BgWidth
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
		protected ScenarioVO _scenarioVO;

		/// <summary>
		/// This property and the Asset properties below can be read by anyone but assigned only
		/// inside this class.
		/// </summary>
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

		public UserInterface.Controls.CommonMisc.NewsIcon AssetRedDot { set { } }
		public bool ShowRedDot { set { } }

		protected Sprite mc_holder;
		protected Sprite mc_background;
		protected Sprite mc_mask;
		protected Sprite mc_frame;
		protected Sprite mc_disabled;
		protected Sprite mc_lock;
		protected BitmapBase mc_bitmap;
		protected TextBase tf_scenarioName;
		protected TextBase tf_missionName;
		protected TextBase tf_rewardsLabel;
		protected Sprite list_loots;
		protected LinearStarComponent mc_starComp;
		protected Sprite btn_close;
		protected BitmapBase mc_rewardsFrame;
		protected BitmapBase mc_separator;
		protected NewsIcon mc_newsIcon;
		/// <summary>
		/// Three localization ids, ordered normal, hard, nightmare.
		/// </summary>
		private string[] _difficultyLocIds = new string[3]
		{
			"TID_COMMON_DIFFICULTY_NORMAL_NAME",
			"TID_COMMON_DIFFICULTY_HARD_NAME",
			"TID_COMMON_DIFFICULTY_NIGHTMARE_NAME"
		};
		
		public SoloScenarioItem()
		{
		}

		protected virtual void Init()
		{
		}

		protected virtual void AddedToStageHandler(object sender, EventArgs e)
		{
		}

		protected virtual void RemovedFromStageHandler(object sender, EventArgs e)
		{
		}

		private void MissionsStartDragHandler(object sender, EventArgs e)
		{
		}
		
		protected virtual void DifficultyTouchEndHandler(object sender, TouchEventArgs touchEven)
		{
		}

		private void LoreBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
		protected virtual void DropInfoBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		protected virtual void MissionItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}
		
		protected void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// With no subscribers the event is null and the close tap is ignored.
			if (OnClose != null)
			{
				OnClose();
			}
		}
		
		private void TouchTapBlocker(object sender, TouchEventArgs touchEvent)
		{
			// Stops the touch from reaching any other listener, including later listeners on the
			// same target and every ancestor, so taps on the card do not fall through to the map.
			touchEvent.StopImmediatePropagation();
		}

		/// <summary>
		/// isChina defaults to false, so callers that pass nothing take the default background
		/// path.
		/// </summary>
		public virtual void RefreshBackground(bool isChina = false)
		{
		}

		protected virtual void AddHandlers()
		{
		}

		protected virtual void RemoveHandlers()
		{
		}

		public virtual void RefreshControls()
		{
		}

		protected virtual void RefreshLoots()
		{
		}

		static SoloScenarioItem()
		{
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

	}
}
