#pragma warning disable 1591

namespace Game
{
	[global::Ixtarex.Sequences.ScriptableAttribute]
	[global::Ixtarex.Engine.ComponentAttribute("Skills/Camera Zoom", false)]
	internal class SkillCameraZoomComponent : SkillEffectComponent, global::Ixtarex.Aspects.IFastAccess
	{
		// Base class(es) :
		// SkillEffectComponent
		private float distance;
		/// <summary>
		/// zoomDuration and unZoomDuration are independent floats, each set through its own
		/// write-only property, so the two can hold different values.
		/// </summary>
		private float zoomDuration;
		private float unZoomDuration;
		/// <summary>
		/// An enum field starts at its zero value, which is AutomaticZoomType.None, until something
		/// assigns it.
		/// </summary>
		private global::Game.SkillCameraZoomComponent.AutomaticZoomType automaticZoom;
		private CameraAnimatorComponent camAnimator;
		private ZoomAnimator zoom;
		private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		public float Distance {
			// Like every property in this class, Distance has only a setter, so callers can
			// configure it but cannot read it back through the property.
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}
		public float ZoomDuration {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}
		public float UnZoomDuration {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}
		public global::Game.SkillCameraZoomComponent.AutomaticZoomType AutomaticZoom {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}
		/// <summary>
		/// This property takes the engine's Time type, whereas the two durations above are plain
		/// floats.
		/// </summary>
		public global::Ixtarex.Engine.Time DelayBeforeAutomaticUnZoom {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { }
		}
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void OnStart() { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void OnStop() { }
		/// <summary>
		/// Zoom and UnZoom both take an Ixtarex.Sequences MethodBlock.EventOut named done, which
		/// ties their signatures to the sequence system's method-block types.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public void Zoom(global::Ixtarex.Sequences.MethodBlock.EventOut done) { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public void UnZoom(global::Ixtarex.Sequences.MethodBlock.EventOut done) { }
		/// <summary>
		/// OnSkillStarted and OnSkillTargetingStarted have the (object, EventArgs) shape of
		/// EventHandler, and OnSkillTargetingEnded takes SkillTargetingEndedEventArgs. This lets
		/// each be attached to an event of its matching delegate shape.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnSkillStarted(object sender, global::System.EventArgs e) { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnSkillTargetingStarted(object sender, global::System.EventArgs e) { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnSkillTargetingEnded(object sender, SkillTargetingEndedEventArgs e) { }
		/// <summary>
		/// This handler takes a Component sender and a property name string, a different signature
		/// from the three skill handlers, so it matches a different delegate type.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void CharacterPropertyChanged(global::Ixtarex.Engine.Component sender, string propertyName) { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public SkillCameraZoomComponent() { }
		/// <summary>
		/// ApplyAutomaticZoom and ApplyAutomaticUnZoom are private, so the automatic path can only
		/// be reached from inside the class, while Zoom and UnZoom are the public entry points.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ApplyAutomaticZoom() { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ApplyAutomaticUnZoom() { }
		/// <summary>
		/// An explicit IFastAccess member, callable only through that interface. Its object
		/// parameter means value types are boxed and must be unboxed to their exact type.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { }
		/// <summary>
		/// The values are set explicitly, so reordering the members does not renumber them. None is
		/// 0, which makes it the default for any unassigned field of this type.
		/// </summary>
		public enum AutomaticZoomType : int
		{
			None = 0,
			OnSkillTargetting = 1,
			OnSkillActivation = 2,
		}
	}
}

#pragma warning restore 1591
