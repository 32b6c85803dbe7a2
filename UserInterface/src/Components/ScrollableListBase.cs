/*
 * Extends ScrollableListView with write-only string and flag settings, its own Scroll event,
 * scroll pause and resume calls, and selection helpers. ContentSize and OwnerSize read the list's
 * Setting bounds on each call, so they follow any later change to those bounds. SetFastValue is
 * implemented explicitly and is reachable only through an IFastAccess reference.
 */
using System;
using System.Runtime;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using Object = System.Object;
using Ixtarex.Engine;

using Ixtarex.Util;

namespace UserInterface.Components
{
	public partial class ScrollableListBase : ScrollableListView, IFastAccess
	{
		/// <summary>
		/// The new keyword hides the base Scroll event. Handlers added through a ScrollableListBase
		/// reference go to these accessors, while code holding a ScrollableListView reference
		/// subscribes to the base event.
		/// </summary>
		public new event ScrollDelegate Scroll
		{
			add { }
			remove { }
		}
		public string SfxItemSelect
		{
			set { }
		}
		public string SfxItemDeselect
		{
			set { }
		}
		public string SfxItemTap
		{
			set { }
		}
		public bool IsScrollable
		{
			set { }
		}
		public bool IsMute
		{
			set { }
		}
		public bool UseTouchTap
		{
			set { }
		}
		public bool IgnoreSpamDisable
		{
			set { }
		}
		public bool ResetListOnItemSet
		{
			set { }
		}
		protected override void Init()
		{
		}
		private void AddedToStageHandler(object sender, EventArgs e)
		{
 		}
		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
		}
		private void ItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
		}
		private void ItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
		}
		private void ItemTapHandler(object sender, ListViewItemEventArgs e)
		{
		}
		public override void MoveItemsBy(Vector2 deltaPos)
		{
		}
		protected override void OnItemTap(object sender, TouchEventArgs touchEvent)
		{
		}
		protected virtual void ProcessScroll(Vector2 deltaPos)
		{
		   }
		/// <summary>
		/// Whether a drag scrolls the list; subclasses pause and resume it.
		/// </summary>
		protected bool scrollEnabled = true;
		public void BlockScrolling()
		{
		}
		public void ResumeScrolling()
		{
		}
		public void SetHitzone(Rectangle? bounds = null)
		{
		}
		public void RefreshSettings()
		{
		}
		public override void ClearInteractions()
		{
		}
		protected override void UpdateItems()
		{
		}
		public virtual void ResetValueIndex()
		{
		}
		public virtual void AddToSelectedIndexes(int index)
		{
		}
		/// <summary>
		/// The height of the list's content, and of the view that shows it.
		/// </summary>
		public float ContentSize
		{
			// Gives the list area's height, not its width; OwnerSize below gives the view's height
			// from the same settings.
			get { return Setting.ListBounds.Height; }
		}
		public float OwnerSize
		{
			get { return Setting.ViewBounds.Height; }
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
