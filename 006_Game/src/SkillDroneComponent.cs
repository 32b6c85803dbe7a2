#pragma warning disable 1591

namespace Game
{
	/// <summary>
	/// Skill effect that lets sequences steer the companion drone's look and animation and reset
	/// its go-to position. It also exposes events for drone state changes and arrival.
	/// </summary>
	[global::Ixtarex.Sequences.ScriptableAttribute]
	internal class SkillDroneComponent : SkillEffectComponent, global::Ixtarex.Aspects.IFastAccess
	{
		// Base class(es) :
		// SkillEffectComponent
		private global::System.EventHandler DroneStateChangedEventHandler;
		private global::System.EventHandler DroneArrivedAtPositionEventHandler;
		/// <summary>
		/// The drone currently used. DroneSpawnerDroneChanged is passed both the previous and the
		/// new DroneComponent.
		/// </summary>
		private global::Game.DroneComponent drone;
		private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public global::Ixtarex.Engine.GameObject DroneObject {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get;
		}
		/// <summary>
		/// State has only a getter, so scripts can read the drone state but not set it.
		/// </summary>
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public global::Game.SkillDroneComponent.DroneState State {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get;
		}
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public event global::System.EventHandler DroneStateChangedEvent {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			add { }
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			remove { }
		}
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public event global::System.EventHandler DroneArrivedAtPositionEvent {
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			add { }
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			remove { }
		}
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void OnStart() { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void OnStop() { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public void ResetGoToPosition() { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public void LookAt(global::Ixtarex.Engine.Vector3 position, bool locked) { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public void LookToward(global::Ixtarex.Engine.Vector3 direction, bool locked) { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public void ResetLook() { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public void PlayAutoAttackAnimation() { }
		[global::Ixtarex.Sequences.ScriptableAttribute]
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void InterruptAnimation() { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void DroneSpawnerDroneChanged(global::Game.DroneComponent oldDrone, global::Game.DroneComponent newDrone) { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void DroneArrivedAtOverridePos(object sender, global::System.EventArgs e) { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void DroneHasOverridePosChanged(object sender, global::System.EventArgs e) { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public SkillDroneComponent() { }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { }
		/// <summary>
		/// Near = 0 is also the default of any unset DroneState value.
		/// </summary>
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public enum DroneState : int
		{
			Near = 0,
			Distant = 1,
		}
	}
}

#pragma warning restore 1591
