/*
 * A two-state button that flips its checked state on each tap received while it is on the stage.
 * The tap handler is attached when the control is added to the stage and detached when it leaves.
 * Each tap calls Toggle, which goes through the Checked setter. The setter acts only on a real
 * change: it stores the state, updates the check mark and then raises CheckedChanged.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
namespace Ixtarex.Engine.UI.Controls
{
	public class CheckBox : Button, IFastAccess
	{
		public event EventHandler CheckedChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				_checkedChanged += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				_checkedChanged -= value;
			}
		}
		/// <summary>
		/// Setting a new state shows it and raises CheckedChanged.
		/// </summary>
		public bool Checked
		{
			get
			{
				return state;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Setting the value it already has does nothing, so handlers run only on a real
				// change.
				if (state != value)
				{
					state = value;
					OnCheckChanged();
				}
			}
		}
		#region Fields

		protected MovieClip check;
		protected bool state;

		#endregion

		#region Constructor

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CheckBox()
		{
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
		}

		#endregion

		#region Engine Event Handlers

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddedToStageHandler(object sender, EventArgs e)
		{
			// The matching removal on leaving the stage stops taps from toggling a control that is
			// off the stage.
			TouchTap += TapHandler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			TouchTap -= TapHandler;
		}

		private EventHandler _checkedChanged;
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void TapHandler(object sender, TouchEventArgs touchEvent)
		{
			Toggle();
		}
		#endregion

		#region Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Toggle()
		{
			Checked = !state;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCheckChanged()
		{
			// The check mark is updated before handlers run, so a handler that reads Checked sees
			// it matching what is on screen.
			StartTransition();
			_checkedChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Shows the state: the check mark is visible while checked.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void StartTransition()
		{
			// Without a check clip, only the state changes and the event still fires.
			if (check != null)
			{
				check.Visible = state;
			}
		}

		#endregion

		#region Fast Access

		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{

		}

		#endregion

	}
}
