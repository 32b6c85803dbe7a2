using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// Abstract, so only subclasses are instantiated.
	/// </summary>
	public abstract class Control : MovieClip, IFastAccess
	{
		/// <summary>
		/// None is the first member, so a new control's _hAnchor and _vAnchor hold None until they
		/// are set.
		/// </summary>
		public enum HAnchorType
		{
			None,
			Left,
			Right,
			Center
		} public enum VAnchorType
		{
			None,
			Top,
			Bottom,
			Center
		}
		/// <summary>
		/// A control named after the symbol it stands for (none by default).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Control(string name = null)
		{
			Name = name;
		}

		/// <summary>
		/// What a control keeps of its state: its layout is valid, its text follows the language.
		/// </summary>
		[Flags]
		public enum Flag
		{
			VALIDATED = 1,
			LOCALIZED = 2
		}

		private Flag flags;

		public bool HasFlag(Flag flag)
		{
			return (flags & flag) == flag;
		}

		public void SetFlag(Flag flag, bool value)
		{
			flags = value ? flags | flag : flags & ~flag;
		}

		#region Properties

		#region Anchor

		private HAnchorType _hAnchor;
		/// <summary>
		/// CategoryAttribute groups these properties under Anchor in a property grid.
		/// </summary>
		[Category("Anchor")]
		public HAnchorType HAnchor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}
		private VAnchorType _vAnchor;
		[Category("Anchor")]
		public VAnchorType VAnchor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}
		private float _hPadding;
		[Category("Anchor")]
		public float HPadding
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}
		private float _vPadding;
		[Category("Anchor")]
		public float VPadding
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}
		private Rectangle _anchorBounds;
		[Category("Anchor")]
		public Rectangle AnchorBounds
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}
		#endregion

		#endregion

		#region Engine Event Handlers

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void AddedToStageHandler(object sender, EventArgs e)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void RemovedFromStageHandler(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// The control's own stage handling, for a subclass's handler to run first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void HandleAddedToStageHandler(object sender, EventArgs e)
		{
			AddedToStageHandler(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void HandleRemovedFromStageHandler(object sender, EventArgs e)
		{
			RemovedFromStageHandler(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnStageResized(object sender, EventArgs e)
		{

		}

		#endregion

		#region Methods

		#region Public

		/// <summary>
		/// There is one overload per axis, chosen by the enum type passed. Padding defaults to 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Anchor(HAnchorType anchor, float padding = 0)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Anchor(VAnchorType anchor, float padding = 0)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void UpdateLayout()
		{

		}

		/// <summary>
		/// Lays the control out again once it is no longer VALIDATED.
		/// </summary>
		public virtual void Validate()
		{
			if (!HasFlag(Flag.VALIDATED))
			{
				SetFlag(Flag.VALIDATED, true);
				UpdateLayout();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Show()
		{
			Visible = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Hide()
		{
			Visible = false;
		}

		/// <summary>
		/// The movie clip that shows this control: the control itself, made from its symbol.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MovieClip GetMovie()
		{
			return this;
		}

		/// <summary>
		/// Whether a touch's target lies inside this control, at any depth.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected bool IsMyChild(object target)
		{
			return IsChild(target as DisplayObject);
		}
		#endregion

		#endregion

		#region Fast Access

		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// Explicit implementation, so this can be called only through an IFastAccess reference,
		/// not on a Control variable.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{

		}

		#endregion
	}
}
