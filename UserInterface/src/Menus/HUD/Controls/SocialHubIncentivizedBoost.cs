/*
 * Declares a HUD control on ControlBase that keeps an activation flag, a label, a timer text and a
 * background bitmap. It takes its remaining time as an engine Time value or as debug seconds or
 * hours, and it reports a hit rectangle that only it can change.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;

namespace UserInterface.Menus.HUD.Controls
{
	public class SocialHubIncentivizedBoost : ControlBase, IFastAccess
	{
		private bool _isActivated;

		private TextBase tf_label;

		private TimerText mc_timer;

		private BitmapBase mc_background;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public SocialHubIncentivizedBoost()
		{
		}

		private void AddedToStageHandler(object sender, EventArgs e)
		{
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
		}

		private void TimerCompleteHandler(object sender, object param)
		{
		}

		private void IncentivizeTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		/// <summary>
		/// Its second argument is a PopUpAnswer, so this handler takes a pop-up reply rather than
		/// touch data.
		/// </summary>
		private void IncentivizeConfirm(object sender, PopUpAnswer args)
		{
		}

		public void RefreshDisplay()
		{
		}

		public bool IsActivated
		{
			set
			{
			}
		}

		public Ixtarex.Engine.Time RemainingTime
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

		public float DebugRemainingSeconds
		{
			set
			{
			}
		}

		public float DebugRemainingHours
		{
			set
			{
			}
		}

		/// <summary>
		/// Implemented explicitly, so it is reachable only through an IFastAccess reference.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
