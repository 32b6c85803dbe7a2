/*
 * Connects a skill to the drone of the skill's owner and lets sequences drive that drone. OnStart
 * finds the owner's drone spawner, subscribes to its drone-changed event and stores the spawner's
 * current drone. OnStop unsubscribes and clears the stored drone. The stored drone field is the
 * only shared state, and DroneSpawnerDroneChanged is the only method here that writes it. Each
 * scriptable command forwards to that drone through a null-conditional call, so commands issued
 * before OnStart, after OnStop, or while the owner has no drone do nothing and throw nothing.
 */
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
		/// <summary>
		/// The spawner of the skill owner's drone, null when the owner has none.
		/// </summary>
		private global::Game.DroneSpawnerComponent spawner;
		private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public global::Ixtarex.Engine.GameObject DroneObject {
			// Returns null when no drone is stored, for example before OnStart runs or after
			// OnStop clears it.
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return drone?.GameObject; }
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
		public override void OnStart()
		{
			// The drone of the skill's owner: the one its spawner holds now, and each one it spawns later.
			spawner = SkillOwner.GetComponent<global::Game.DroneSpawnerComponent>();
			// When the owner has no spawner, drone stays null, so every forwarding command below
			// becomes a no-op.
			if (spawner != null)
			{
				// The handler is added as a method group. OnStop removes the same method group,
				// which gives an equal delegate, so the removal matches this subscription.
				spawner.DroneChangedEvent += DroneSpawnerDroneChanged;
				// oldDrone is null because nothing is stored yet. When the spawner holds no drone
				// object, the ?. chain yields null and drone stays null.
				DroneSpawnerDroneChanged(null, spawner.DroneObject?.GetComponent<global::Game.DroneComponent>());
			}
		}
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
			// This uses the same null check as OnStart. If OnStart found no spawner, nothing was
			// subscribed and there is nothing to remove.
			if (spawner != null)
				spawner.DroneChangedEvent -= DroneSpawnerDroneChanged;
			// This passes the current drone as old and null as new, so drone ends up null. Any
			// script call after this, such as LookAt, is then skipped by its ?. guard.
			DroneSpawnerDroneChanged(drone, null);
		}
		/// <summary>
		/// Each command here calls the matching method on the stored drone only when one is set.
		/// Otherwise it returns without effect.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public void ResetGoToPosition() { drone?.ResetGoToPosition(); }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public void LookAt(global::Ixtarex.Engine.Vector3 position, bool locked) { drone?.LookAt(position, locked); }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public void LookToward(global::Ixtarex.Engine.Vector3 direction, bool locked) { drone?.LookToward(direction, locked); }
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public void ResetLook() { drone?.ResetLook(); }
		/// <summary>
		/// Scripts call this PlayAutoAttackAnimation, but it forwards to the drone's
		/// PlayAttackAnimation. Renaming either side does not rename the other.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::Ixtarex.Sequences.ScriptableAttribute]
		public void PlayAutoAttackAnimation() { drone?.PlayAttackAnimation(); }
		[global::Ixtarex.Sequences.ScriptableAttribute]
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void InterruptAnimation() { drone?.InterruptAnimation(); }
		/// <summary>
		/// Only newDrone is stored and oldDrone is not read, so a null newDrone simply clears the
		/// stored drone.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void DroneSpawnerDroneChanged(global::Game.DroneComponent oldDrone, global::Game.DroneComponent newDrone) { drone = newDrone; }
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
