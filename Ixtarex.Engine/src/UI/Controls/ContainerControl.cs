using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
namespace Ixtarex.Engine.UI.Controls
{
	public class ContainerControl : Control, IFastAccess
	{
		#region Properties

		/// <summary>
		/// A get-only auto property, so only a ContainerControl constructor can assign it. Its
		/// IEnumerable type gives subclasses enumeration only.
		/// </summary>
		protected IEnumerable<Control> Controls
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// Whether the container has the focus, and whether its focus animation is playing.
		/// </summary>
		protected bool _isFocused;
		protected bool _isFading;

		#endregion

		#region Constructor

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ContainerControl()
		{

		}

		#endregion

		#region Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected bool IsAnimating()
		{
			return _isFading;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void AddScriptToFrames()
		{

		}

		/// <summary>
		/// Show and hide each have a start hook and an end hook, and every hook receives the clip
		/// being animated.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void AnimShow(MovieClip movie)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void AnimShowEnd(MovieClip movie)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void AnimHide(MovieClip movie)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void AnimHideEnd(MovieClip movie)
		{

		}

		/// <summary>
		/// The container gains the focus (its menu comes to the top of its stack): it shows.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnFocusIn()
		{
			Show();
		}

		/// <summary>
		/// The container loses the focus: a control of it that holds the touch focus loses it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnFocusOut()
		{
			TouchManager touchManager = FlashEngine.Instance.TouchManager;
			if (touchManager.Focus == this || IsChild(touchManager.Focus))
			{
				touchManager.ResetFocus();
			}
		}

		/// <summary>
		/// The container comes onto its stack (its movie active): it shows.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnPush()
		{
			Show();
		}

		/// <summary>
		/// The container leaves its stack: it hides.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnPop()
		{
			Hide();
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
