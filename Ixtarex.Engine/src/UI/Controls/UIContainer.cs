/*
 * Plays the "chapter_container.intro" timeline label on Show and "chapter_container.outro" on
 * Hide. ShowHandler or HideHandler is raised right after the animation starts, and ShowEndHandler
 * or HideEndHandler when the base class reports its end. Being added to or removed from the stage
 * runs the base handling, then the OnAdded or OnRemoved hook for subclasses. On removal the
 * Removed event comes last.
 */
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Controls
{
	public class UIContainer : ContainerControl, IFastAccess
	{
		public event System.EventHandler ShowHandler
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
				// Removing before adding keeps a handler from being registered twice; the other
				// three events do the same.
				showHandler -= value;
				showHandler += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove{
				showHandler -= value;
			}
		}
		private System.EventHandler showHandler;

		public event System.EventHandler HideHandler
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
				hideHandler -= value;
				hideHandler += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove{
				hideHandler -= value;
			}
		}
		private System.EventHandler hideHandler;

		public event System.EventHandler ShowEndHandler
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
				showEndHandler -= value;
				showEndHandler += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove{
				showEndHandler -= value;
			}
		}
		private System.EventHandler showEndHandler;

		public event System.EventHandler HideEndHandler
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
				hideEndHandler -= value;
				hideEndHandler += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove{
				hideEndHandler -= value;
			}
		}
		private System.EventHandler hideEndHandler;

		#region Fast Access

		private static Dictionary<FastTokenKey, int> __FastAccessMap = null;

		#endregion
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIContainer()
		{
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddedToStageHandler(object sender, System.EventArgs e)
		{
			// Base handling runs before the subclass hook, on removal as well.
			HandleAddedToStageHandler(sender, e);

			OnAdded();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemovedFromStageHandler(object sender, System.EventArgs e)
		{
			HandleRemovedFromStageHandler(sender, e);

			OnRemoved();
			// Raised after OnRemoved; with no subscribers nothing is called.
			Removed?.Invoke();
		}

		/// <summary>
		/// Raised when the container has left the stage, after its OnRemoved hook.
		/// </summary>
		public event System.Action Removed;

		/// <summary>
		/// These hooks are empty, so overrides need not call them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnAdded()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnRemoved()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void AnimShowEnd(MovieClip movie)
		{
			if (showEndHandler != null) {
				// Handlers of all four events get this container as sender and null event args.
				showEndHandler(this, null);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void AnimHideEnd(MovieClip movie)
		{
			if (hideEndHandler != null) {
				hideEndHandler(this, null);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Show()
		{
			// This only starts the intro; ShowEndHandler comes later, through AnimShowEnd.
			GotoAndPlay("chapter_container.intro");

			if (showHandler != null) {
				showHandler(this, null);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Hide()
		{
			// The outro follows the same order: the animation starts, then HideHandler is raised,
			// and HideEndHandler comes through AnimHideEnd.
			GotoAndPlay("chapter_container.outro");

			if (hideHandler != null) {
				hideHandler(this, null);
			}
		}

		#region Fast Access

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
				default:
				{
					// The container has no tokens of its own; every token goes to the generic
					// handler.
					GenericFastAccess.SetFastValue(this, token, level, value);
					break;
				}
			}
		}

		#endregion
	}
}
