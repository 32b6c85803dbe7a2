/*
 * Declares a scriptable zone component that is also its own zone manager: it derives from
 * ZoneComponent, implements IZoneManager and ITargetSelectorOwner, and exposes events for ticks,
 * expiry, anticipation, filling, rotation, and objects or projectiles entering or leaving. Six of
 * its ten zone callbacks sit beside a same-named private method marked Remote. Every member body
 * here is empty and every property yields its type's default, so the members share no state and
 * need no call order.
 */
using System;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Game.Util;

namespace Game
{
	[Scriptable, Component("Objects/Self Contained Zone")]
	class SelfContainedZoneComponent : ZoneComponent, IZoneManager, ITargetSelectorOwner
	{
		#region Properties

		private FactionComponent faction;

		public FactionComponent Faction
		{
			// The setter discards its value, so assigning Faction leaves the faction field as it
			// was.
			set { }
		}

		/// <summary>
		/// Every read returns default(GameObject) rather than a stored owner, and Random below
		/// works the same way.
		/// </summary>
		public GameObject OwnerObject => default(GameObject);
		
		public GameRandom Random => default(GameRandom);

		/// <summary>
		/// Overrides the base flag with false, so any base logic gated on this property sees false.
		/// </summary>
		protected override bool ShouldUpdateObjectsInside => default(bool);

		#endregion

		#region Events

		/// <summary>
		/// The add and remove accessors of these events never touch the backing fields, so the
		/// fields keep their default and a subscriber added from script is not stored.
		/// </summary>
		private System.EventHandler<ZoneEventArgs> onZoneTick = default(System.EventHandler<ZoneEventArgs>);

		[Scriptable]
		public event System.EventHandler<ZoneEventArgs> OnZoneTick
		{
			add { }
			remove { }
		}

		private System.EventHandler<ZoneEventArgs> onZoneExpired = default(System.EventHandler<ZoneEventArgs>);

		[Scriptable]
		public event System.EventHandler<ZoneEventArgs> OnZoneExpired
		{
			add { }
			remove { }
		}

		private System.EventHandler<ZoneEventArgs> onZoneAnticipationFinished = default(System.EventHandler<ZoneEventArgs>);

		[Scriptable]
		public event System.EventHandler<ZoneEventArgs> OnZoneAnticipationFinished
		{
			add { }
			remove { }
		}

		private System.EventHandler<ZonePresenceEventArgs> onObjectEnteredZone = default(System.EventHandler<ZonePresenceEventArgs>);

		[Scriptable]
		public event System.EventHandler<ZonePresenceEventArgs> OnObjectEnteredZone
		{
			add { }
			remove { }
		}

		private System.EventHandler<ZonePresenceEventArgs> onObjectExitedZone = default(System.EventHandler<ZonePresenceEventArgs>);

		[Scriptable]
		public event System.EventHandler<ZonePresenceEventArgs> OnObjectExitedZone
		{
			add { }
			remove { }
		}

		private System.EventHandler<ZonePresenceEventArgs> onProjectileEnteredZone = default(System.EventHandler<ZonePresenceEventArgs>);

		[Scriptable]
		public event System.EventHandler<ZonePresenceEventArgs> OnProjectileEnteredZone
		{
			add { }
			remove { }
		}

		private System.EventHandler<ZonePresenceEventArgs> onProjectileExitedZone = default(System.EventHandler<ZonePresenceEventArgs>);

		[Scriptable]
		public event System.EventHandler<ZonePresenceEventArgs> OnProjectileExitedZone
		{
			add { }
			remove { }
		}

		private System.EventHandler<ZoneEventArgs> onZoneFillingCompleted = default(System.EventHandler<ZoneEventArgs>);

		[Scriptable]
		public event System.EventHandler<ZoneEventArgs> OnZoneFillingCompleted
		{
			add { }
			remove { }
		}

		private System.EventHandler<ZoneEventArgs> onZoneRotationCompleted = default(System.EventHandler<ZoneEventArgs>);

		[Scriptable]
		public event System.EventHandler<ZoneEventArgs> OnZoneRotationCompleted
		{
			add { }
			remove { }
		}

		private Util.ApplicationRole applicationRole = default(Util.ApplicationRole);
		#endregion
		#region Sequences
		/// <summary>
		/// These lifecycle overrides have empty bodies and do not call the base implementations.
		/// </summary>
		protected override void OnCreate()
		{ }
		public override void OnPostStart()
		{ }
		public override void OnStop()
		{ }
		public void Tick(ZoneComponent zone)
		{ }

		public void ObjectEntered(ZoneComponent zone, GameObject objectWhichEntered)
		{ }
		/// <summary>
		/// The Remote attribute lists Server as its first permission and Everyone as its second,
		/// the same pair on every such method in this class.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		private void BroadcastOnObjectEnteredZone(GameObject objectWhichEntered)
		{ }
		public void ObjectExited(ZoneComponent zone, GameObject objectWhichExited)
		{ }
		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		private void BroadcastOnObjectExitedZone(GameObject objectWhichExited)
		{ }
		/// <summary>
		/// Projectile entry and exit have no matching Remote method here.
		/// </summary>
		public void ProjectileEntered(ZoneComponent zone, GameObject projectileWhichEntered)
		{ }
		public void ProjectileExited(ZoneComponent zone, GameObject projectileWhichExited)
		{ }
		public void ZoneAnticipationFinished(ZoneComponent zone)
		{ }
		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		private void BroadcastOnZoneAnticipationFinished()
		{ }
		public void ZoneExpired(ZoneComponent zone)
		{ }
		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		private void BroadcastOnZoneExpired()
		{ }
		public void ZoneRotationCompleted(ZoneComponent zone)
		{ }
		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		private void BroadcastZoneRotationCompleted()
		{ }
		/// <summary>
		/// The retracting flag is part of the signature but the empty body does not read it.
		/// </summary>
		public void ZoneFillingCompleted(ZoneComponent zone, bool retracting)
		{ }
		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		private void BroadcastZoneFillingCompleted()
		{ }
		/// <summary>
		/// The empty override replaces the base destruction step without calling
		/// base.DestroyImmediately.
		/// </summary>
		protected override void DestroyImmediately()
		{ }
		public void ZoneDestroyed(ZoneComponent zone)
		{ }
		#endregion
	}
}
