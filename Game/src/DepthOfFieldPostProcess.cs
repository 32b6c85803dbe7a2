#pragma warning disable 1591

namespace Game
{
	[global::Ixtarex.Engine.KeepInHeadlessModeAttribute(false)]
	public class DepthOfFieldPostProcess : global::Ixtarex.Engine.Component, global::Ixtarex.Engine.IPostProcess, global::System.IDisposable, global::Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// A static field, so there is one value shared by every instance of the component, and any
		/// code can change it without holding a reference to an instance.
		/// </summary>
		public static bool EnableDepthOfField;
		// Base class(es) :
		// Ixtarex.Engine.Component
		// Interfaces :
		// System.IDisposable
		// Ixtarex.Engine.IPostProcess
		private bool mDepthOfFieldEnabled;
		/// <summary>
		/// ProcessRenderLayer is stored as an int, while the RenderLayer property further down is a
		/// string, so these are separate members and not one value seen twice.
		/// </summary>
		private int mProcessRenderLayer;
		private bool mViewRange;
		private float mDepthOfFieldIntensity;
		private bool mAutomatic;
		private float mAutomaticAdditionalWidth;
		private float mDepthOfFieldDistance;
		private float mDepthOfFieldWidth;
		private global::Ixtarex.Engine.Material mainMaterial;
		private global::Ixtarex.Engine.Material blurMaterial;
		private TopDownCameraComponent topDownCamera;
		/// <summary>
		/// Keyed by IntPtr, so entries are told apart by a pointer-sized value and not by object
		/// reference. Width and height live in two parallel dictionaries with the same key type, so
		/// a key added to one has no entry in the other unless it is added there too.
		/// </summary>
		private global::System.Collections.Generic.Dictionary<global::System.IntPtr, int> previousSourceWidth;
		private global::System.Collections.Generic.Dictionary<global::System.IntPtr, int> previousSourceHeight;
		// - Properties
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public bool DepthOfFieldEnabled {
			// The property has a setter but no getter, so code and scripts can assign the setting
			// but cannot read it back through the property; the other settings properties here
			// follow the same pattern.
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}
		/// <summary>
		/// This literal names the DepthOfFieldEnabled property, and it recurs on ViewRange,
		/// DepthOfFieldIntensity and Automatic. Renaming that property does not update any of the
		/// four strings, so they must be changed by hand.
		/// </summary>
		[global::Ixtarex.Util.EnabledIfAttribute("DepthOfFieldEnabled")]
		public int ProcessRenderLayer {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}
		[global::Ixtarex.Util.EnabledIfAttribute("DepthOfFieldEnabled")]
		public bool ViewRange {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}
		[global::Ixtarex.Util.EnabledIfAttribute("DepthOfFieldEnabled")]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public float DepthOfFieldIntensity {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}
		[global::Ixtarex.Sequences.ScriptableAttribute]
		[global::Ixtarex.Util.EnabledIfAttribute("DepthOfFieldEnabled")]
		public bool Automatic {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}
		/// <summary>
		/// Named by the EnabledIf attributes on DepthOfFieldDistance and DepthOfFieldWidth, which
		/// gives those two a different gate from AutomaticAdditionalWidth, which names Automatic.
		/// As a get-only auto-property, it can only be assigned in a constructor or an initializer.
		/// </summary>
		private bool notAutomatic {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get;
		}
		/// <summary>
		/// Gated through the string "Automatic" rather than "DepthOfFieldEnabled", unlike the
		/// settings declared above it.
		/// </summary>
		[global::Ixtarex.Sequences.ScriptableAttribute]
		[global::Ixtarex.Util.EnabledIfAttribute("Automatic")]
		public float AutomaticAdditionalWidth {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}
		[global::Ixtarex.Util.EnabledIfAttribute("notAutomatic")]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public float DepthOfFieldDistance {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}
		[global::Ixtarex.Util.EnabledIfAttribute("notAutomatic")]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public float DepthOfFieldWidth {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}
		/// <summary>
		/// PostProcessEnabled, PostProcessPassCount and RenderLayer are get-only auto-properties,
		/// so each can be assigned only in a constructor or an initializer. No setter exists for
		/// other code to change them later.
		/// </summary>
		public bool PostProcessEnabled {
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
		/// Dispose and OnDestroy are two separate teardown entry points. The IDisposable contract
		/// lets an owner call Dispose directly, so it can run apart from OnDestroy.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Dispose() { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public DepthOfFieldPostProcess() { }
		// - Overrides
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void OnPostStart() { }
		// - Private Methods
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateDepthOfField(global::Ixtarex.Engine.RenderInfo renderInfo, global::Ixtarex.Engine.RenderTarget source) { }
		/// <summary>
		/// UpdateMaterial and DisposeMaterial are private, so the mainMaterial and blurMaterial
		/// fields can be rebuilt or released only from inside this class.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateMaterial() { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void DisposeMaterial() { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void OnDestroy() { }
		/// <summary>
		/// A static constructor runs once per type, before the first instance is created or any
		/// static member is used. That makes it the point where the shared __FastAccessMap can be
		/// prepared before SetFastValue is first reached.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static DepthOfFieldPostProcess() { }
		/// <summary>
		/// This is an explicit interface implementation, so it can only be called through an
		/// IFastAccess reference. Because value arrives as object, ints, floats and bools are boxed
		/// on the way in and must be unboxed to their exact type.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { }
		/// <summary>
		/// Static, so this FastTokenKey-to-int table is shared by all instances and is not rebuilt
		/// per component.
		/// </summary>
		private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
	}
}

#pragma warning restore 1591
