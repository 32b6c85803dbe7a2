#pragma warning disable 1591

namespace Game
{
	[global::Ixtarex.Engine.KeepInHeadlessModeAttribute(false)]
	[global::Ixtarex.Sequences.ScriptableAttribute]
	public class ZoomPostProcess : global::Ixtarex.Engine.Component, global::Ixtarex.Engine.IPostProcess, global::System.IDisposable, global::Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Static, so one flag is shared by every ZoomPostProcess and any code can change it
		/// without an instance.
		/// </summary>
		public static bool EnableZoom;
		// Base class(es) :
		// Ixtarex.Engine.Component
		// Interfaces :
		// System.IDisposable
		// Ixtarex.Engine.IPostProcess
		private bool mZoomEnabled;
		/// <summary>
		/// Holds a reference to another post-process component rather than a copy of its settings.
		/// As a reference-type field it is null until something assigns it.
		/// </summary>
		private global::Game.DepthOfFieldPostProcess mDepthOfField;
		private int mProcessRenderLayer;
		private float mZoomIntensity;
		private global::Ixtarex.Engine.Material mainMaterial;
		/// <summary>
		/// These six fields start at false and 0f as field defaults. AnimateZoom's intensity, time
		/// and smooth parameters have the same types as zoomIntensityTarget, zoomAnimationTime and
		/// zoomSmooth.
		/// </summary>
		private bool zoomAnimate;
		private bool zoomSmooth;
		private float zoomIntensityStart;
		private float zoomIntensityTarget;
		private float zoomAnimationCurrent;
		private float zoomAnimationTime;
		// - Properties
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public bool ZoomEnabled {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}
		/// <summary>
		/// This literal names ZoomEnabled, and it recurs on ProcessRenderLayer, ZoomRemap and
		/// ZoomIntensity. Renaming ZoomEnabled does not update any of the four strings.
		/// </summary>
		[global::Ixtarex.Util.EnabledIfAttribute("ZoomEnabled")]
		public global::Game.DepthOfFieldPostProcess DepthOfField {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}
		[global::Ixtarex.Util.EnabledIfAttribute("ZoomEnabled")]
		public int ProcessRenderLayer {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}
		[global::Ixtarex.Sequences.ScriptableAttribute]
		[global::Ixtarex.Util.EnabledIfAttribute("ZoomEnabled")]
		public global::Ixtarex.Engine.Vector2 ZoomRemap {
			// ZoomRemap takes a Vector2 and, like the other settings, is write-only.
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}
		public bool PostProcessEnabled {
			// PostProcessEnabled, PostProcessPassCount and RenderLayer are get-only
			// auto-properties, so each can be assigned only in a constructor or an initializer.
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get;
		}
		public int PostProcessPassCount {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get;
		}
		public string RenderLayer {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get;
		}
		// - Public Methods
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void PostProcess(global::Ixtarex.Engine.RenderTarget source, global::Ixtarex.Engine.RenderTarget target, global::Ixtarex.Engine.RenderInfo renderInfo, int pass) { }
		/// <summary>
		/// Dispose and OnDestroy are separate teardown entry points, and an owner may call Dispose
		/// directly under the IDisposable contract.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Dispose() { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ZoomPostProcess() { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void OnUpdate() { }
		/// <summary>
		/// AnimateZoom is public and scriptable, so both sequences and code can call it; its float,
		/// float and bool parameters line up by type with the animation fields above.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public void AnimateZoom(float intensity, float time, bool smooth) { }
		// - Private Methods
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateMaterial() { }
		/// <summary>
		/// Private, like UpdateMaterial, so the single mainMaterial field can only be changed from
		/// inside this class.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void DisposeMaterial() { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void OnDestroy() { }
		/// <summary>
		/// Runs once per type before first use, ahead of any instance's SetFastValue call, so it is
		/// the place where the shared __FastAccessMap can be prepared.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static ZoomPostProcess() { }
		/// <summary>
		/// An explicit interface member, callable only through IFastAccess. Its object value boxes
		/// value types, which must be unboxed to their exact type.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { }
		private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// Declared after the fast-access members but still paired with mZoomIntensity. Being
		/// write-only, it does not let the current intensity be read back through the property.
		/// </summary>
		[global::Ixtarex.Util.EnabledIfAttribute("ZoomEnabled")]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public float ZoomIntensity {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}
	}
}

#pragma warning restore 1591
