using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Map zone that exposes lists of the characters and projectiles inside it. Through IValidity
	/// it also carries a validity flag that raises a change event.
	/// </summary>
	internal class ZoneComponent : Component, IValidity, Ixtarex.Aspects.IFastAccess
	{
		public Time TickDelay
		{
			set
			{
				tickDelay = value;
			}
		}

		public Time DelayBeforeFirstTick
		{
			set
			{
				delayBeforeFirstTick = value;
			}
		}

		public bool TriggerOnlyOncePerObject
		{
			set
			{
			}
		}

		[Ixtarex.Util.FileName("*.tx", "*.*")]
		[PrePool(1, 8, false, false)]
		public string AnticipationVFXPath
		{
			set
			{
			}
		}

		[Ixtarex.Util.FileName("*.tx", "*.*")]
		[PrePool(1, 8, false, false)]
		public string ZoneVFXPath
		{
			set
			{
			}
		}

		public Vector3 VFXOffset
		{
			set
			{
			}
		}

		public bool ForceZoneVFXDestroyIfNoAnimator
		{
			set
			{
			}
		}

		/// <summary>
		/// Browsable(false) keeps this out of property grids. Only this class or a subclass can
		/// assign it.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		[Ixtarex.Sequences.Scriptable]
		[System.ComponentModel.Browsable(false)]
		public GameObject ZoneVFX { get; protected set; }

		[Ixtarex.Templates.TemplateIgnore(true)]
		[System.ComponentModel.Browsable(false)]
		public IZoneManager ZoneManager { get; private set; }

		public float AIWeight
		{
			set
			{
			}
		}

		[Ixtarex.Templates.TemplateIgnore(true)]
		[System.ComponentModel.Browsable(false)]
		public Time Duration { get; private set; }

		[Ixtarex.Templates.TemplateIgnore(true)]
		public GameObject AttachedObject { get; private set; }

		[Ixtarex.Templates.TemplateIgnore(true)]
		[System.ComponentModel.Browsable(false)]
		[Ixtarex.Sequences.Scriptable]
		public List<GameObject> ObjectsInside { get; private set; }

		[Ixtarex.Sequences.Scriptable]
		[Ixtarex.Templates.TemplateIgnore(true)]
		[System.ComponentModel.Browsable(false)]
		public List<GameObject> ProjectilesInside { get; private set; }

		[Ixtarex.Templates.TemplateIgnore(true)]
		[System.ComponentModel.Browsable(false)]
		public ITargetSelector TargetSelector { get; private set; }

		/// <summary>
		/// The point lies in the zone: in its selector's shape, laid at the selector's object and
		/// facing its front (false for a selector without a shape).
		/// </summary>
		public bool Contains(Vector3 point)
		{
			BaseTargetSelectorComponent selector = TargetSelector as BaseTargetSelectorComponent;
			return selector != null && selector.Shape.Contains(selector.GameObject.WorldPosition, selector.GameObject.WorldRotation * Vector3.Front, point, 0f);
		}

		[Ixtarex.Templates.TemplateIgnore(true)]
		[Ixtarex.Sequences.Scriptable]
		public int TickCount { get; private set; }

		[Ixtarex.Templates.TemplateIgnore(true)]
		[Ixtarex.Sequences.Scriptable]
		[System.ComponentModel.Browsable(false)]
		public bool Anticipation { get; private set; }

		[Ixtarex.Templates.TemplateIgnore(true)]
		[Ixtarex.Sequences.Scriptable]
		[System.ComponentModel.Browsable(false)]
		public Time AnticipationDuration { get; private set; }

		[Ixtarex.Sequences.Scriptable]
		public bool AnyObjectsInside { get; }

		[Ixtarex.Sequences.Scriptable]
		public bool AnyProjectilesInside { get; }

		[Ixtarex.Templates.TemplateIgnore(true)]
		[System.ComponentModel.Browsable(false)]
		public bool VariableSize { get; private set; }

		/// <summary>
		/// The zone's current size, as its filler or stretcher last set it.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		[System.ComponentModel.Browsable(false)]
		public float Size { get; set; }

		/// <summary>
		/// Set while a filler or stretcher may change the zone's size.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		[System.ComponentModel.Browsable(false)]
		public bool Stretchable { get; set; }

		/// <summary>
		/// A scripted zone is sized and turned by its sequence: its filler, stretcher and rotation
		/// leave it alone.
		/// </summary>
		public bool Scripted { get; set; }

		/// <summary>
		/// The world time, in milliseconds, at which the zone started.
		/// </summary>
		internal float startTime;

		private Time tickDelay;
		private Time delayBeforeFirstTick;
		/// <summary>
		/// The world time, in seconds, of the zone's next tick.
		/// </summary>
		private float nextTickTime;
		private bool triggerOnlyOncePerObject;
		/// <summary>
		/// This is a set, so an object is recorded at most once, however often it enters.
		/// </summary>
		private HashSet<GameObject> triggeredObjects;
		private string anticipationVFXPath;
		private string zoneVFXPath;
		private bool forceZoneVFXDestroyIfNoAnimator;
		private GameObject zoneVFX;
		private IZoneManager zoneManager;
		private float aiWeight;
		private GameObject attachedObject;
		private GameObject.Space space;
		private bool delayedDestroy;
		private List<GameObject> objectsInside;
		private List<GameObject> projectilesInside;
		private ITargetSelector targetSelector;
		private int tickCount;
		private bool anticipation;
		private bool variableSize;
		/// <summary>
		/// This is a set, so adding the same character twice still leaves a single entry.
		/// </summary>
		private HashSet<GameObject> charactersIgnoringThisZone;
		private EventHandler zoneInitEvent;
		private EventHandler anticipationEndEvent;
		private EventHandler validityChangedEvent;

		/// <summary>
		/// Defaults to true. A subclass overrides this to stop tracking objects inside.
		/// </summary>
		protected virtual bool ShouldUpdateObjectsInside
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Defaults to false, so only a subclass that overrides this opts in to tracking
		/// projectiles.
		/// </summary>
		protected virtual bool ShouldUpdateProjectilesInside
		{
			get
			{
				return false;
			}
		}

		protected override void OnCreate()
		{
			ObjectsInside = new List<GameObject>();
			TargetSelector = GameObject.GetComponent<BaseTargetSelectorComponent>();
		}

		public override void OnStart()
		{
			startTime = World.TotalTime.Seconds * 1000f;
		}

		/// <summary>
		/// A placed zone, once its anticipation is over, keeps who is inside and ticks; once its
		/// Duration from its start is over, it tells its manager it expired.
		/// </summary>
		public override void OnUpdate()
		{
			if (ZoneManager == null || Anticipation)
				return;
			if (ShouldUpdateObjectsInside)
				UpdateEntitiesInside();
			if (World.TotalTime.Seconds >= nextTickTime)
				Tick();
			if (World.TotalTime.Seconds * 1000f - startTime >= Duration.Milliseconds)
				ZoneManager.ZoneExpired(this);
		}

		public override void OnPostUpdate()
		{
		}

		public void PlaceZone(IZoneManager zoneManager, Time duration, Time anticipationDuration, bool anticipation)
		{
			SetZoneVariables(zoneManager, duration, anticipationDuration, anticipation);
			CreateZoneVisual(anticipation);
			if (!anticipation)
				Init();
		}

		public void PlaceZoneOnObject(IZoneManager zoneManager, Time duration, Time anticipationDuration, GameObject affectedObject, Vector3 offset, GameObject.Space space, bool anticipation)
		{
			AttachedObject = affectedObject;
			this.space = space;
			PlaceZone(zoneManager, duration, anticipationDuration, anticipation);
		}

		/// <summary>
		/// Takes exactly the four settings that PlaceZone and PlaceZoneOnObject share. The object,
		/// offset and space belong to the latter only.
		/// </summary>
		private void SetZoneVariables(IZoneManager zoneManager, Time duration, Time anticipationDuration, bool anticipation)
		{
			ZoneManager = zoneManager;
			Duration = duration;
			AnticipationDuration = anticipationDuration;
			Anticipation = anticipation;
			// The selector picks for the skill whose manager placed the zone (or for a zone that
			// owns its selection).
			if (TargetSelector != null && TargetSelector.Owner == null)
				TargetSelector.Owner = (zoneManager as SkillEffectComponent)?.Skill ?? zoneManager as ITargetSelectorOwner;
		}

		public virtual void CreateZoneVisual(bool anticipation)
		{
		}

		/// <summary>
		/// Starts the zone: its first tick comes DelayBeforeFirstTick from now.
		/// </summary>
		public void Init()
		{
			nextTickTime = World.TotalTime.Seconds + delayBeforeFirstTick.Seconds;
			zoneInitEvent?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// One tick of the zone's effect, told to its manager; the next comes TickDelay later.
		/// </summary>
		private void Tick()
		{
			TickCount++;
			nextTickTime += tickDelay.Seconds;
			ZoneManager.Tick(this);
		}

		/// <summary>
		/// Those its selector picks now are inside: who left is told first, then who entered.
		/// </summary>
		private void UpdateEntitiesInside()
		{
			List<GameObject> inside = TargetSelector != null ? TargetSelector.SelectTargets() : new List<GameObject>();
			foreach (GameObject objectInside in ObjectsInside.ToArray())
				if (!inside.Contains(objectInside))
					OnObjectExited(objectInside);
			foreach (GameObject objectInside in inside)
				if (!ObjectsInside.Contains(objectInside))
					OnObjectEntered(objectInside);
		}

		private void OnObjectEntered(GameObject objectWhichEntered)
		{
			ObjectsInside.Add(objectWhichEntered);
			ZoneManager.ObjectEntered(this, objectWhichEntered);
		}

		private void OnObjectExited(GameObject objectWhichExited)
		{
			ObjectsInside.Remove(objectWhichExited);
			ZoneManager.ObjectExited(this, objectWhichExited);
		}

		public void ZoneFillingCompleted(bool retracting)
		{
		}

		public void ZoneRotationCompleted()
		{
		}

		[Ixtarex.Sequences.Scriptable]
		public void ResetTriggeredObjectsFilter()
		{
		}

		[Ixtarex.Sequences.Scriptable]
		public void EndAnticipationAndActivate()
		{
		}

		[Ixtarex.Sequences.Scriptable]
		public void AddCharacterToIgnoreZoneList(GameObject character)
		{
		}

		[Ixtarex.Sequences.Scriptable]
		public void RemoveCharacterFromIgnoreZoneList(GameObject character)
		{
		}

		public void EmptyZone()
		{
		}

		public void Cleanup()
		{
		}

		protected void DestroyZoneVFX()
		{
		}

		[Ixtarex.Sequences.Scriptable]
		public void Destroy()
		{
		}

		public void DestroyInternal()
		{
		}

		/// <summary>
		/// Virtual, so a subclass can change how immediate teardown is done.
		/// </summary>
		protected virtual void DestroyImmediately()
		{
		}

		/// <summary>
		/// The zone ends: its manager forgets it and it leaves the world, so it ticks no more.
		/// </summary>
		public void DestroyZone()
		{
			ZoneManager.ZoneDestroyed(this);
			GameObject.Destroy();
		}

		/// <summary>
		/// Explicit accessors backed by a private EventHandler field.
		/// </summary>
		public event EventHandler ZoneInitEvent
		{
			add
			{
				zoneInitEvent += value;
			}
			remove
			{
				zoneInitEvent -= value;
			}
		}

		public event EventHandler AnticipationEndEvent
		{
			add
			{
				anticipationEndEvent += value;
			}
			remove
			{
				anticipationEndEvent -= value;
			}
		}

		public event EventHandler ValidityChangedEvent
		{
			add
			{
				validityChangedEvent += value;
			}
			remove
			{
				validityChangedEvent -= value;
			}
		}

		private int zoneNetworkId;
		private bool isValid;

		public int ZoneNetworkId
		{
			get
			{
				return zoneNetworkId;
			}
			set
			{
				zoneNetworkId = value;
			}
		}

		public bool IsValid
		{
			get
			{
				return isValid;
			}
			set
			{
				if (isValid == value)
					return;
				isValid = value;
				validityChangedEvent?.Invoke(this, EventArgs.Empty);
			}
		}

		public ZoneComponent() : base()
		{
		}

		private void HandleGameObject(GameObject gameObject)
		{
		}
		/// <summary>
		/// Static, so every instance of this class shares one map.
		/// </summary>
		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Explicit interface implementation. It can be called only through an IFastAccess
		/// reference, not on a ZoneComponent variable.
		/// </summary>
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}

}
