using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Tutorial;

namespace UserInterface.Managers
{
	/// <summary>
	/// Built from an existing TutorialTarget. The constructor calls base() with no arguments, so
	/// originTarget is not passed to the base class.
	/// </summary>
	public class TutorialHighlightTarget : TutorialTarget
	{
		#region properties

		/// <summary>
		/// Setter-only: none of these Original values can be read back.
		/// </summary>
		public Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer OriginalParent { set {} }

		public Ixtarex.Engine.UI.Flash.Display.DisplayObject OriginalMask { set {} }

		public Ixtarex.Engine.Vector2 OriginalPosition { set {} }

		public int OriginalChildIndex { set {} }

		public Ixtarex.Engine.UI.Flash.Display.DisplayObject TutorialMask { set {} }

		private Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer mOriginalView;

		private int mOriginalIndex;

		#endregion properties

		#region methods

		public TutorialHighlightTarget(TutorialTarget originTarget) : base()
		{
			TutorialTarget = originTarget;
			Id = originTarget.Id;
			DisplayObject = originTarget.DisplayObject;
		}

		/// <summary>
		/// The registered target this one highlights.
		/// </summary>
		public TutorialTarget TutorialTarget { get; private set; }

		/// <summary>
		/// The touch that counts as using the target (a tap's end by default).
		/// </summary>
		public TouchEventArgs.TouchType TargetEvent { get; set; } = TouchEventArgs.TouchType.TYPE_TOUCHEND;

		public DisplayObjectContainer Parent
		{
			get { return DisplayObject.Parent; }
		}

		public float X
		{
			get { return DisplayObject.X; }
			set { DisplayObject.X = value; }
		}

		public float Y
		{
			get { return DisplayObject.Y; }
			set { DisplayObject.Y = value; }
		}

		public float Alpha
		{
			get { return DisplayObject.Alpha; }
			set { DisplayObject.Alpha = value; }
		}

		public void AddChild(DisplayObject child)
		{
			((DisplayObjectContainer)DisplayObject).AddChild(child);
		}

		public void RemoveChild(DisplayObject child)
		{
			((DisplayObjectContainer)DisplayObject).RemoveChild(child);
		}

		/// <summary>
		/// Takes the target out of its parent, keeping where it was for ReturnToParent.
		/// </summary>
		public void RemoveSelf()
		{
			var parent = DisplayObject.Parent;

			if (parent == null)
				return;

			if (mOriginalView == null)
			{
				mOriginalView = parent;
				mOriginalIndex = parent.GetChildIndex(DisplayObject);
			}

			parent.RemoveChild(DisplayObject);
		}

		/// <summary>
		/// Where the target sits now that it has been moved; its original parent is kept.
		/// </summary>
		public void SetParent(DisplayObjectContainer parent)
		{
			if (DisplayObject.Parent != parent)
				parent.AddChild(DisplayObject);
		}

		/// <summary>
		/// Puts the target back where RemoveSelf took it from.
		/// </summary>
		public void ReturnToParent()
		{
			if (mOriginalView == null)
				return;

			DisplayObject.Parent?.RemoveChild(DisplayObject);
			mOriginalView.AddChildAt(DisplayObject, System.Math.Min(mOriginalIndex, mOriginalView.NumChildren));
			mOriginalView = null;
		}

		/// <summary>
		/// Hands the target's touches of that type on to handler.
		/// </summary>
		public void AddForwardEventListener(TouchEventArgs.TouchType type, TouchEventHandler handler)
		{
			if (Forward(type, handler, true))
				mForwarded.Add(new KeyValuePair<TouchEventArgs.TouchType, TouchEventHandler>(type, handler));
		}

		public void RemoveForwardEventListener(TouchEventArgs.TouchType type, TouchEventHandler handler)
		{
			Forward(type, handler, false);
			mForwarded.Remove(new KeyValuePair<TouchEventArgs.TouchType, TouchEventHandler>(type, handler));
		}

		/// <summary>
		/// Stops handing on every touch that AddForwardEventListener hands on.
		/// </summary>
		protected void RemoveForwardEventListeners()
		{
			foreach (var forwarded in mForwarded)
				Forward(forwarded.Key, forwarded.Value, false);

			mForwarded.Clear();
		}

		private List<KeyValuePair<TouchEventArgs.TouchType, TouchEventHandler>> mForwarded = new List<KeyValuePair<TouchEventArgs.TouchType, TouchEventHandler>>();

		private bool Forward(TouchEventArgs.TouchType type, TouchEventHandler handler, bool add)
		{
			var target = DisplayObject as InteractiveObject;

			if (target == null)
				return false;

			switch (type)
			{
				case TouchEventArgs.TouchType.TYPE_TOUCHBEGIN: if (add) target.TouchBegin += handler; else target.TouchBegin -= handler; break;
				case TouchEventArgs.TouchType.TYPE_TOUCHEND: if (add) target.TouchEnd += handler; else target.TouchEnd -= handler; break;
				case TouchEventArgs.TouchType.TYPE_TOUCHTAP: if (add) target.TouchTap += handler; else target.TouchTap -= handler; break;
				default: return false;
			}

			return true;
		}

		/// <summary>
		/// Hands the selections of the target's list on to handler, until
		/// RemoveForwardListSelectListener.
		/// </summary>
		public void AddForwardListSelectListener(ItemSelectDelegate handler)
		{
			var list = DisplayObject as ListView;

			if (list != null)
				list.ItemSelect += handler;
		}

		public void RemoveForwardListSelectListener(ItemSelectDelegate handler)
		{
			var list = DisplayObject as ListView;

			if (list != null)
				list.ItemSelect -= handler;
		}

		#endregion methods
	}
}
