using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
// The device the game shows on is the platform it runs on.
using Device = Ixtarex.Engine.PlatformInfo;

namespace Ixtarex.Engine
{
	public partial class PostProcessManager : IDisposable
	{
		private static int updtCount;
		private float lastRenderTargetScale;
		private RenderTarget antialiasedTarget;
		private static float renderTargetSizeScale;
		private static int renderTargetCount;
		private static PixelFormat renderTargetPixelFormat;
		private static bool enableDepthTextureUsage;
		private static AntialiasingSetting renderTargetAntialiasingSetting;
		private bool shareTargets;
		private bool hasDepthTexture;
		private int targetsCount;
		private bool began;
		private RenderTarget mainTarget;
		private List<RenderTarget> targets;
		private Queue<Tuple<int, IPostProcess>> processQueue;
		private bool hasActiveProcess;
		private RenderTarget deferredTarget;
		private IDeferredRenderer deferredComponent;
		private RenderInfo renderInfo;

		/// <summary>
		/// Subscribes to static events, which keep this instance reachable until Dispose
		/// unsubscribes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PostProcessManager()
		{
			MenuManager.BeforeRender += MenuManager_BeforeRender;
			MenuManager.AfterRender += MenuManager_AfterRender;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MenuManager_BeforeRender()
		{
			// Menu rendering resets the game only when the driver can render to a target.
			if (!PostProcessManager_QueryFeature(glitch.video.E_VIDEO_DRIVER_FEATURE.EVDF_RENDER_TO_TARGET))
				return;

			ResetGameSwfTargets();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MenuManager_AfterRender()
		{
			// NOP
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetGameSwfTargets()
		{
			TalrolinEntryPoint.resetGame();
		}

		// Required to work with virtual/fixed resolution
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetDimensions(out int targetWidth, out int targetHeight)
		{
			// With render-to-target support both outputs are -1; otherwise they are the visual
			// resolution truncated toward zero, e.g. 1279.6 becomes 1279.
			if (PostProcessManager_QueryFeature(glitch.video.E_VIDEO_DRIVER_FEATURE.EVDF_RENDER_TO_TARGET))
			{
				targetWidth = -1;
				targetHeight = -1;
			}
			else
			{
				targetWidth = (int) Device.VisualResolution.X;
				targetHeight = (int) Device.VisualResolution.Y;
			}
		}

		// Called at various times, request the targets at the "right" time
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BeginPostProcess(World world)
		{
			// Handlers are added once: a later call, such as the one PrepareTargets makes when the
			// scale changes, takes off those it added before.
			World.OnBeginRenderLayer -= World_OnBeginRenderLayer;
			World.OnBeginRenderLayer += World_OnBeginRenderLayer;
			World.OnEndRenderLayer -= World_OnEndRenderLayer;
			World.OnEndRenderLayer += World_OnEndRenderLayer;

			BuildChain(world);

			// The main target is acquired once and kept across later calls.
			if (mainTarget == null)
			{
				// Request main target, it's the only one we need for Begin
				int initialTargetWidth, initialTargetHeight;
				GetDimensions(out initialTargetWidth, out initialTargetHeight);
				// Depth is requested only when both the instance flag and the static usage flag
				// are set.
				mainTarget = AcquireRenderTarget(initialTargetWidth, initialTargetHeight, renderTargetPixelFormat, hasDepthTexture && enableDepthTextureUsage, RenderTargetDepthPixelFormat);
			}

			bool deferredNow = Deferred;

			if (deferredNow)
				BeginDeferred();

			if (hasDepthTexture)
				world.UseDepthTexture = true;

			// PrepareTargets compares against this value to detect a scale change.
			lastRenderTargetScale = renderTargetSizeScale;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void World_OnBeginRenderLayer(int renderLayer)
		{
			BeginLayer(renderLayer);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void World_OnEndRenderLayer(int renderLayer)
		{
			EndLayer(renderLayer);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BeginDeferred()
		{
			// Already begun
			if (deferredTarget != null)
				return;

			// Request secondary target, with depth
			if (!PostProcessManager_QueryFeature(glitch.video.E_VIDEO_DRIVER_FEATURE.EVDF_RENDER_TO_TARGET))
				return;

            // The deferred target always requests depth, unlike the main target.
            int initialTargetWidth, initialTargetHeight;
            GetDimensions(out initialTargetWidth, out initialTargetHeight);
            deferredTarget = AcquireRenderTarget(initialTargetWidth, initialTargetHeight, renderTargetPixelFormat, true, RenderTargetDepthPixelFormat);

			// Set this as the main target
			PushRenderTarget_private(deferredTarget.AttachedTexture.Handle);
			began = true;

			string currentCounterName = "";
			if (PerformanceCounter.Enabled)
			{
				DrawStats counter = WorldRenderer.Current.Profiling.GetCounter(currentCounterName);
				counter.customCounter.Record(deferredTarget.AttachedTexture.Handle);
				counter.customCounter.Context = RenderContext.ScreenSpace;
			}

			// Cleared after the push so the clear hits the deferred target's buffers.
			ClearBuffers_private();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EndDeferred()
		{
			// Compositing happens only while a process is active; otherwise the deferred target is
			// just released.
			if (hasActiveProcess)
			{
				// Request tertiary target, with same specs as main target
				int initialTargetWidth, initialTargetHeight;
				GetDimensions(out initialTargetWidth, out initialTargetHeight);
				// Acquired before the composite so it can replace the main target afterwards.
				RenderTarget temporalTarget = AcquireRenderTarget(initialTargetWidth, initialTargetHeight, renderTargetPixelFormat, false, RenderTargetDepthPixelFormat);

				// Pop single target
				PopRenderTarget_private();
				began = false;

				string currentCounterName = "";
				if (PerformanceCounter.Enabled)
				{
					DrawStats counter = WorldRenderer.Current.Profiling.GetCounter(currentCounterName);
					counter.customCounter.Record(deferredTarget.AttachedTexture.Handle);
					counter.customCounter.Context = RenderContext.ScreenSpace;
				}

				Color colorKey = new Color(255, 0, 255);
				// One tenth of one 8-bit step: 1/255 × 1/10 ≈ 0.000392.
				float colorTolerance = (1.0f / 255.0f) * (1.0f / 10.0f);
				deferredComponent.OnRender(deferredTarget, mainTarget, glitch.video.TRANSITION_OPERATION.ETO_MAX, null, colorKey, colorTolerance);

				// Flip targets to have the previous render results as source for the effects
				RenderTarget oldTarget = mainTarget;
				mainTarget = temporalTarget;
				// The old main target is released only after the new one is in place.
				ReleaseRenderTarget(oldTarget);
			}

			// Released in both branches.
			ReleaseRenderTarget(deferredTarget);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BeginLayer(int renderLayer)
		{
			// Validation runs before preparation.
			ValidateTargets();
			PrepareTargets();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EndLayer(int renderLayer)
		{
			// Apply current layer's processes
			ApplyLayerProcesses(renderLayer);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ValidateTargets()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PrepareTargets()
		{
			// Check for dirty targets
			if (Deferred && deferredTarget.IsDirty)
				EndDeferred();

			// A dirty deferred target is ended before the main target's dirty check.
			if (mainTarget.IsDirty)
				EndPostProcess(WorldRenderer.Current.World);

			// Acquire target for reading in case of changes
			if (lastRenderTargetScale != renderTargetSizeScale)
				BeginPostProcess(WorldRenderer.Current.World);

			// Re-acquires the deferred target when deferred mode is on but none is held.
			if (Deferred && deferredTarget == null)
				BeginDeferred();
		}

		/// <summary>
		/// Stops following the render layers and gives the held targets back.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EndPostProcess(World world)
		{
			World.OnBeginRenderLayer -= World_OnBeginRenderLayer;
			World.OnEndRenderLayer -= World_OnEndRenderLayer;

			if (mainTarget != null)
				ReleaseRenderTarget(mainTarget);
			mainTarget = null;
			if (deferredTarget != null)
				ReleaseRenderTarget(deferredTarget);
			deferredTarget = null;
		}

		/// <summary>
		/// The chain is the camera's post processes in the order of its components, each after the
		/// render layer it names (the default layer when the name is no layer of World.RenderLayer).
		/// A deferred renderer among them composes the deferred target instead. The renderer's
		/// PostProcesses list the chain, and the processes draw for the camera's view.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BuildChain(World world)
		{
			CameraComponent camera = world.MainCamera;
			renderInfo = new RenderInfo { Camera = camera, PostProcessVisible = true };
			IPostProcess.CurrentRenderInfo = renderInfo;
			processQueue = new Queue<Tuple<int, IPostProcess>>();
			deferredComponent = null;
			WorldRenderer renderer = WorldRenderer.Current;
			renderer?.PostProcesses.Clear();
			if (camera == null || camera.GameObject == null)
				return;

			foreach (IPostProcess process in camera.GameObject.Components.OfType<IPostProcess>())
			{
				if (process is IDeferredRenderer)
				{
					deferredComponent = deferredComponent ?? (IDeferredRenderer)process;
					continue;
				}

				processQueue.Enqueue(Tuple.Create(process.Layer, process));
				renderer?.PostProcesses.Add(process);
			}
		}

		/// <summary>
		/// True while the camera has a deferred renderer.
		/// </summary>
		public bool Deferred
		{
			get { return deferredComponent != null; }
		}

		public static PixelFormat RenderTargetDepthPixelFormat { get; set; }

		/// <summary>
		/// Set while post processes were left on through a pause: the next layer keeps only the
		/// deferred ones and disables the others.
		/// </summary>
		public bool EnabledWhenPaused { get; set; }

		/// <summary>
		/// A target of the given size (the viewport's for -1); shared targets reuse a released one
		/// of the same size and format.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private RenderTarget AcquireRenderTarget(int width, int height, PixelFormat format, bool depth, PixelFormat depthFormat)
		{
			if (width < 0)
				width = PlatformInfo.ViewportPixelWidth;
			if (height < 0)
				height = PlatformInfo.ViewportPixelHeight;

			if (targets == null)
				targets = new List<RenderTarget>();
			if (shareTargets)
			{
				RenderTarget free = targets.FirstOrDefault(t => t.Width == width && t.Height == height && t.ColorFormat == format && t.HasDepth == depth);
				if (free != null)
				{
					targets.Remove(free);
					return free;
				}
			}

			targetsCount++;
			return RenderTarget.Create("PostProcessTarget" + targetsCount, width, height, format, 1, depth);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReleaseRenderTarget(RenderTarget target)
		{
			if (shareTargets)
			{
				if (targets == null)
					targets = new List<RenderTarget>();
				targets.Add(target);
			}
			else
				target.Dispose();
		}

		/// <summary>
		/// A process whose component was destroyed lets its material go.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DestroyProcess(IPostProcess process)
		{
			if (process is Component component && component.Destroyed)
				(process as IDisposable)?.Dispose();
		}

		// Apply post-processing / effects to a defined layer
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyLayerProcesses(int layer)
		{
			// Runs at most once; break skips the deferred composite when there is no usable
			// deferred target.
			do
			{
				if (deferredTarget == null || deferredTarget.IsDirty)
					break;

				// Pop current layer
				PopRenderTarget_private();
				// The layer's target is popped before compositing reads from it.
				began = false;
				
					// Sets targets count to 0 when recalled
					targetsCount = 0;
				
				Color colorKey = new Color(255, 0, 255);
				float colorTolerance = (1.0f / 255.0f) * (1.0f / 10.0f);
				deferredComponent.OnRender(deferredTarget, mainTarget, glitch.video.TRANSITION_OPERATION.ETO_MAX, null, colorKey, colorTolerance);

				// Flip targets to have the previous render results as source for the effects
				RenderTarget tempTarget = mainTarget;
				// Swaps roles; both targets stay owned and neither is released here.
				mainTarget = deferredTarget;
				deferredTarget = tempTarget;
			}
			while (false);

			// Holds temporary targets acquired for chained processes; all are released after the
			// loop, while mainTarget and deferredTarget are kept.
			Stack<RenderTarget> rendererTargets = new Stack<RenderTarget>();
			Queue<System.Tuple<int, IPostProcess>> rendererPostProcessQueue = new Queue<System.Tuple<int,IPostProcess>>();
			// Entered only while some queued process is enabled or enabled when paused.
			while (true)
			{
				// Can exit here, no more processes, we keep the last target in mainTarget
				if (processQueue.Count(p => p.Item2.Enabled || p.Item2.EnabledWhenPaused) == 0)
					break;

				// Pop current layer
				PopRenderTarget_private();
				began = false;

				// Re-apply deferred postprocesses if they were paused before.
				if (EnabledWhenPaused)
				{
					// Paused path: non-deferred processes are disabled and dropped, and deferred
					// ones are kept in their order.
					while (processQueue.Count > 0)
					{
						Tuple<int, IPostProcess> pp = processQueue.Dequeue();
						if (pp.Item2.Type == eType.Deferred)
							rendererPostProcessQueue.Enqueue(pp);
						else
							pp.Item2.Disable();
					}

					processQueue = rendererPostProcessQueue;
					EnabledWhenPaused = false;
				}

				// Run processes
				while (processQueue.Count > 0)
				{
					// Entries for other layers are dequeued and not queued again.
					Tuple<int, IPostProcess> processTuple = processQueue.Dequeue();
					if (processTuple.Item2.Layer != layer)
						continue;

					IPostProcess process = processTuple.Item2;
					DestroyProcess(process);

					// Need to clear after destruction since it may cause "actions" (destroy, unload, etc) on the DSOs and other objects, so we'll use a classic one
					ClearBuffers_private();

					// The last enabled non-deferred process renders from mainTarget into
					// deferredTarget (into mainTarget for a camera without a deferred renderer)
					// with no temporary target.
					if (processQueue.Count(p => p.Item2.Enabled || p.Item2.EnabledWhenPaused) == 0 && process.Type != eType.Deferred)
					{
						process.SetTargets(mainTarget, deferredTarget ?? mainTarget);
						process.Process();
					}
					else
					{
						if (process.Type == eType.Deferred)
						{
							// The new target is sized like the top temporary target, or like
							// mainTarget when none exists.
							RenderTarget sourceTarget = rendererTargets.Count > 0 ? rendererTargets.Peek() : mainTarget;
							RenderTarget destinationTarget = AcquireRenderTarget(sourceTarget.Width, sourceTarget.Height, renderTargetPixelFormat, false, RenderTargetDepthPixelFormat);
							rendererTargets.Push(destinationTarget);

							RenderTarget storedTargetA = mainTarget;
							RenderTarget storedTargetB = deferredTarget;
							// storedTargetA is mainTarget, so this copies main's AspectRatio and
							// Forced onto the deferred target.
							storedTargetA.AspectRatio = storedTargetB.AspectRatio = mainTarget.AspectRatio;
							storedTargetA.Forced = storedTargetB.Forced = mainTarget.Forced;

							process.SetTargets(destinationTarget, destinationTarget);
							process.Process();

							// Store these for possibly disabling the process on-the-fly
							mainTarget = storedTargetA;
							deferredTarget = storedTargetB;
						}
						else
						{
							RenderTarget destinationTarget;
							// Keeps the top target and releases the one below it: [A, B, C]
							// becomes [A, C].
							if (rendererTargets.Count > 1)
							{
								destinationTarget = rendererTargets.Pop();
								ReleaseRenderTarget(rendererTargets.Pop());

								rendererTargets.Push(destinationTarget);
							}
							else
							{
								if (rendererTargets.Count > 0)
									destinationTarget = rendererTargets.Pop();
								else
								{
									// The stack is empty here, so the source is always mainTarget.
									RenderTarget sourceTarget = rendererTargets.Count > 0 ? rendererTargets.Peek() : mainTarget;
									destinationTarget = AcquireRenderTarget(sourceTarget.Width, sourceTarget.Height, renderTargetPixelFormat, false, RenderTargetDepthPixelFormat);
								}
								rendererTargets.Push(destinationTarget);
							}

							RenderTarget storedTargetA = mainTarget;
							RenderTarget storedTargetB = deferredTarget;
							// A camera without a deferred renderer has no deferred target to match.
							if (storedTargetB != null)
							{
								storedTargetA.AspectRatio = storedTargetB.AspectRatio = mainTarget.AspectRatio;
								storedTargetA.Forced = storedTargetB.Forced = mainTarget.Forced;
							}

							process.SetTargets(destinationTarget, destinationTarget);
							process.Process();

							// Store these for possibly disabling the process on-the-fly
							mainTarget = storedTargetA;
							deferredTarget = storedTargetB;
						}
					}

					// Destroyed processes are removed from the renderer's list after they run.
					if (process.Destroyed)
						WorldRenderer.Current.PostProcesses.Remove(process);
				}

				// Exit condition, all processes expired (should happen immediately)
				if (processQueue.Count(p => p.Item2.Enabled || p.Item2.EnabledWhenPaused) == 0)
					break;
			}

			// Release temp targets for final composition
			while (rendererTargets.Count > 0)
				ReleaseRenderTarget(rendererTargets.Pop());
		}

		/// <summary>
		/// Only the menu handlers are removed; world handlers and held targets are not touched
		/// here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			MenuManager.BeforeRender -= MenuManager_BeforeRender;
			MenuManager.AfterRender -= MenuManager_AfterRender;
		}

		public static float RenderTargetSizeScale
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { renderTargetSizeScale = value; }
		}
		public static int RenderTargetCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { renderTargetCount = value; }
		}
		public static PixelFormat RenderTargetPixelFormat
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { renderTargetPixelFormat = value; }
		}
		public static bool EnableDepthTextureUsage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { enableDepthTextureUsage = value; }
		}
		public static AntialiasingSetting RenderTargetAntialiasingSetting
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { renderTargetAntialiasingSetting = value; }
		}
		public bool ShareTargets
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { shareTargets = value; }
		}
		public bool HasDepthTexture
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { hasDepthTexture = value; }
		}

		/// <summary>
		/// Thin wrappers around the native render-target stack; push and pop calls must stay
		/// paired.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void PushRenderTarget_private( IntPtr target )
		{
			PostProcessManager_PushRenderTarget_private(target);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void ClearBuffers_private()
		{
			PostProcessManager_ClearBuffers_private();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void PopRenderTarget_private()
		{
			PostProcessManager_PopRenderTarget_private();
		}

		/// <summary>
		/// "__Internal" binds to symbols inside the running executable rather than a separate
		/// library.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "PostProcessManager_PushRenderTarget_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void PostProcessManager_PushRenderTarget_private( IntPtr target );
		[DllImport("__Internal", EntryPoint = "PostProcessManager_ClearBuffers_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void PostProcessManager_ClearBuffers_private();
		[DllImport("__Internal", EntryPoint = "PostProcessManager_PopRenderTarget_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void PostProcessManager_PopRenderTarget_private();

		/// <summary>
		/// The native function returns a one-byte bool; default bool marshalling expects four
		/// bytes.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "PostProcessManager_QueryFeature", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool PostProcessManager_QueryFeature( glitch.video.E_VIDEO_DRIVER_FEATURE feature );
	}
}
