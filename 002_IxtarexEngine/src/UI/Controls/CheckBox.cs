using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
namespace Ixtarex.Engine.UI.Controls
{
	public class CheckBox : Button, IFastAccess
	{
		/// <summary>
		/// With custom add and remove accessors, += and -= run these bodies. No backing field is
		/// generated, so _checkedChanged below is a separate delegate field.
		/// </summary>
		public event EventHandler CheckedChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{

			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{

			}
		}
		public bool Checked
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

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

		}

		#endregion

		#region Engine Event Handlers

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddedToStageHandler(object sender, EventArgs e)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemovedFromStageHandler(object sender, EventArgs e)
		{

		}

		private EventHandler _checkedChanged;
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TapHandler(object sender, TouchEventArgs touchEvent)
		{

		}
		#endregion

		#region Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCheckChanged()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void StartTransition()
		{

		}

		#endregion

		#region Fast Access

		/// <summary>
		/// Being private and static, this is one map shared by every CheckBox. It is separate from
		/// the same-named maps declared in other classes.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{

		}

		#endregion

	}
}
