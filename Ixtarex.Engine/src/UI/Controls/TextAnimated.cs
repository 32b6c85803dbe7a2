/*
 * Reveals a textfield's glyphs one at a time. Each character has a GlyphTransform that starts as
 * the begin transform and switches to the end transform, one per timer tick, in text order. After
 * each change the transforms are copied into unmanaged memory as a GlyphTransformList (count plus
 * pointer) and passed to the native textfield. The previous block is freed before a new one is
 * made, and Dispose frees the last. Call SetAnimation after the text is set, then StartAnimating;
 * Complete is raised when the last glyph reaches the end.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Logs;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Flash.Events;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// Where and how one glyph of a text is drawn, relative to its place in the text.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct GlyphTransform
	{
		public float X;
		public float Y;
		public float Scale;
		public float Alpha;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct GlyphTransformList
	{
		/// <summary>
		/// With sequential layout the count comes first, then a pointer to that many GlyphTransform
		/// records laid end to end.
		/// </summary>
		public int length;
		public IntPtr glyphTransformPtr;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GlyphTransformList(GlyphTransform[] transforms)
		{
			// No glyph set yet (a text that never animated) is no glyph at all.
			transforms = transforms ?? new GlyphTransform[0];
			length = transforms.Length;

			// Four floats make a 16-byte stride, so five glyphs take 80 bytes and glyph 2 starts
			// at byte 32.
			int stride = Marshal.SizeOf(typeof(GlyphTransform));

			// The block is not freed here; TextAnimated frees it in SetGlyphTransforms and
			// Dispose.
			glyphTransformPtr = Marshal.AllocHGlobal(stride * transforms.Length);

			for (int i = 0; i < transforms.Length; ++i)
			{
				Marshal.StructureToPtr(transforms[i], glyphTransformPtr + stride * i, true);
			}
		}
	}

	public class TextAnimated : Textfield, IFastAccess
	{
		public enum SplitType
		{
			Letter
		}

		public delegate void CompleteDelegate(object sender);
		private CompleteDelegate _completeCallback;
		public event CompleteDelegate Complete
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				// The handler is removed before it is added, so a given handler is registered at
				// most once.
				_completeCallback -= value;
				_completeCallback += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				_completeCallback -= value;
			}
		}

		public delegate double TweeningFunctionDelegate(double t, double b, double c, double d);
		public TweeningFunctionDelegate TweeningFunction;

		// Timings
		protected int delayBetweenAnimationsStart = 150;
		protected int animationLength = 180;
		private int currentUpdate = 0;
		private Timer animationTimer;

		protected GlyphTransform beginObj;
		protected GlyphTransform endObj;

		protected GlyphTransform[] tweenedObjects;
		protected GlyphTransformList glyphTransforms;

		#region Fast Access

		private static Dictionary<FastTokenKey, int> __FastAccessMap = null;

		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TextAnimated() : base()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Dispose()
		{
			base.Dispose();

			// The pointer is reset after freeing, so a second Dispose frees nothing.
			if (glyphTransforms.glyphTransformPtr != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(glyphTransforms.glyphTransformPtr);
				glyphTransforms.glyphTransformPtr = IntPtr.Zero;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetAnimation(GlyphTransform begin, GlyphTransform end, int length, int delay) {
			beginObj = begin;
			endObj = end;

			animationLength = length;
			delayBetweenAnimationsStart = delay;

			// The glyph array is rebuilt from the current Text with every glyph at begin, so the
			// text must be set first.
			SetTweenedObjects();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartAnimating() {
			// Pushes the current transforms; GlyphTransformList treats a null array as zero
			// glyphs.
			SetGlyphTransforms();

			if (tweenedObjects.IsEmpty()) {
				SetTweenedObjects();
			}

			// Every glyph starts at the begin transform; each delay one more reaches the end one.
			currentUpdate = 0;
			SetGlyphTransforms();
			if (animationTimer != null) {
				animationTimer.Stop();
			}
			// The timer ticks once per delay, in game time. With 4 glyphs the fourth tick finishes
			// the text and raises Complete.
			animationTimer = new Timer(delayBetweenAnimationsStart) { UseGameTime = true };
			animationTimer.Tick += AnimateGlyphHandler;
			animationTimer.Start();
		}

		/// <summary>
		/// The typing stops where it is (its glyphs stay as they are).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Stop() {
			// currentUpdate is kept, but StartAnimating restarts from the first glyph.
			animationTimer?.Stop();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GoToEnd() {
			// Every glyph goes to the end transform at once.
			if (tweenedObjects == null || tweenedObjects.Length == 0)
				return;
			for (int i = 0; i < tweenedObjects.Length; i++) {
				tweenedObjects[i] = endObj;
			}
			// Set to the last index so the handler call below writes that glyph once more, pushes
			// the transforms, reaches the count, stops the timer and raises Complete. For 5
			// glyphs, currentUpdate goes from 4 to 5.
			currentUpdate = tweenedObjects.Length - 1;
			AnimateGlyphHandler(this, EventArgs.Empty);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AnimateGlyphHandler(object sender, System.EventArgs e)
		{
			// Ticks after the last glyph, or before any array exists, do nothing.
			if (tweenedObjects == null || currentUpdate >= tweenedObjects.Length)
				return;
			tweenedObjects[currentUpdate++] = endObj;
			SetGlyphTransforms();
			if (currentUpdate == tweenedObjects.Length) {
				animationTimer?.Stop();
				_completeCallback?.Invoke(this);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TextAnimated_TextChanged(object sender, System.EventArgs args)
		{
			Log.Debug(this.Text);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetTweenedObjects() {
			// One transform a glyph of the text, all at the start.
			tweenedObjects = new GlyphTransform[(Text ?? string.Empty).Length];
			for (int i = 0; i < tweenedObjects.Length; i++) {
				tweenedObjects[i] = beginObj;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetGlyphTransforms() {
			// Each GlyphTransformList allocates a new block, so the old one is freed before it is
			// replaced.
			if (glyphTransforms.glyphTransformPtr != IntPtr.Zero) {
				Marshal.FreeHGlobal(glyphTransforms.glyphTransformPtr);
			}
			glyphTransforms = new GlyphTransformList(tweenedObjects);
			if (nativeTextfield != null) {
				unsafe {
					// fixed pins this object while the native textfield is given the address of
					// the count-and-pointer pair.
					fixed (GlyphTransformList* list = &glyphTransforms) {
						nativeTextfield.SetGlyphTransforms((IntPtr)list);
					}
				}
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
					GenericFastAccess.SetFastValue(this, token, level, value);
					break;
				}
			}
		}

		#endregion
	}
}
