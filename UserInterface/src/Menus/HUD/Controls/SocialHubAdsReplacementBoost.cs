/*
 * Declares a HUD control on ControlBase that holds a news icon, a label, a background bitmap and a
 * cooldown flag, takes its button, red-dot icon, root manager and flags through write-only
 * properties, and reports a hit rectangle that only it can change.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;

namespace UserInterface.Menus.HUD.Controls
{
	public class SocialHubAdsReplacementBoost : ControlBase, IFastAccess
	{
		private NewsIcon mc_newsIcon;

		private TextBase tf_label;

		private BitmapBase mc_background;

		private bool completeCooldown;

		/// <summary>
		/// Being static, this map is shared by every instance of this class rather than kept per
		/// control.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public SocialHubAdsReplacementBoost()
		{
		}

		private void AddedToStageHandler(object sender, EventArgs e)
		{
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
		}

		private void AdsReplacementTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		public void RefreshDisplay()
		{
		}

		public NewsIcon NewsIcon
		{
			set
			{
			}
		}

		public NewsIcon AssetRedDot
		{
			set
			{
			}
		}

		public bool ShowRedDot
		{
			set
			{
			}
		}

		public RootManager rootClass
		{
			set
			{
			}
		}

		/// <summary>
		/// Callers can read the rectangle, but the private setter leaves changing it to this class.
		/// </summary>
		public Rectangle Hitbounds
		{
			get
			{
				return _hitbounds;
			}
			private set
			{
				_hitbounds = value;
			}
		}
		private Rectangle _hitbounds;

		public SimpleButton ButtonAdsReplacement
		{
			set
			{
			}
		}

		public bool GetCompleteCooldown
		{
			set
			{
			}
		}

		/// <summary>
		/// Implemented explicitly, so it can be called only through an IFastAccess reference, not
		/// on a SocialHubChallengeButton or SocialHubAdsReplacementBoost typed variable.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
