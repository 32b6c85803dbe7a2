/*
 * Gives scripts and the editor a component, listed under Util/Buff Applier, for putting a
 * configured buff on game objects. The configuration comes in through property setters, chiefly
 * BuffID and DurationInSeconds. ApplyBuffEffectOnObject reads those two fields each time it runs,
 * so a later setter call changes every application after it. The list method routes each element
 * through the single-object method, which hands the work to the target's BuffComponent together
 * with the Applier. Buff events and server broadcast methods are declared beside them, using the
 * event argument types for added and absorbed buffs.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;

namespace Game
{
	[Scriptable]
	[Component("Util/Buff Applier", false)]
	internal class BuffApplierComponent : Component, IFastAccess
	{
		private BuffData buffData;

		private string buffID;

		/// <summary>
		/// Null until DurationInSeconds is set; the nullable value is handed unchanged to
		/// BroadcastAddBuffToInstance, and no setter here clears it back to null.
		/// </summary>
		private Time? durationInSeconds;

		private int numberOfBuffsApplied;

		private int numberOfBuffsToRemove;

		private bool purgeCleanseLegendary;

		private int numberOfStacksToPurgeCleanse;

		private BuffType buffTypeToAbsorb;

		private EventHandler<BuffAddedEventArgs> buffAddedEvent;

		private EventHandler<BuffAddedEventArgs> buffResistedEvent;

		private EventHandler<BuffAddedEventArgs> buffRemovedEvent;

		private EventHandler<BuffAbsorbedEventArgs> buffAbsorbedEvent;

		private HudHealthBarsComponent hudHealthBars;

		private GameDatabase gameDatabase;

		private Game.Util.ApplicationRole applicationRole;

		/// <summary>
		/// Static, so one map is shared by every instance of this class.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Get-only source that the Choice attribute on BuffID points at by name.
		/// </summary>
		private Dictionary<string, string> BuffID_Values
		{
			get;
		}

		[TemplateIgnore(true)]
		[Browsable(false)]
		public BuffData BuffData
		{
			get
			{
				return buffData;
			}
			// Outside code can read BuffData, but only this class can replace it.
			private set
			{
				buffData = value;
			}
		}

		/// <summary>
		/// The choice source is named by a string, so renaming BuffID_Values means changing this
		/// string too.
		/// </summary>
		[Choice("BuffID_Values")]
		public string BuffID
		{
			set
			{
				buffID = value;
			}
		}

		public float DurationInSeconds
		{
			set
			{
				// The float goes through Time's explicit conversion, so a value such as 2.5
				// becomes (Time)2.5; from then on, every application passes a non-null duration.
				durationInSeconds = (Time)value;
			}
		}

		public int NumberOfBuffsApplied
		{
			set
			{
			}
		}

		public int NumberOfBuffsToRemove
		{
			set
			{
			}
		}

		public bool PurgeCleanseLegendary
		{
			set
			{
			}
		}

		public int NumberOfStacksToPurgeCleanse
		{
			set
			{
			}
		}

		public BuffType BuffTypeToAbsorb
		{
			set
			{
			}
		}

		/// <summary>
		/// Subclasses override this to choose which object is passed as the buff's applier in
		/// ApplyBuffEffectOnObject.
		/// </summary>
		protected virtual GameObject Applier
		{
			get;
		}

		protected virtual GameRandom Random
		{
			get;
		}

		protected virtual CharacterRole CharacterRole
		{
			get;
		}

		[Scriptable]
		public event EventHandler<BuffAddedEventArgs> BuffAddedEvent
		{
			add
			{
			}
			remove
			{
			}
		}

		[Scriptable]
		public event EventHandler<BuffAddedEventArgs> BuffResistedEvent
		{
			add
			{
			}
			remove
			{
			}
		}

		[Scriptable]
		public event EventHandler<BuffAddedEventArgs> BuffRemovedEvent
		{
			add
			{
			}
			remove
			{
			}
		}

		[Scriptable]
		public event EventHandler<BuffAbsorbedEventArgs> BuffAbsorbedEvent
		{
			add
			{
			}
			remove
			{
			}
		}

		protected override void OnCreate()
		{
		}

		public override void OnStart()
		{
		}

		/// <summary>
		/// The buff of BuffID, for DurationInSeconds (the buff's own duration when none is set), on
		/// the object's buffs, applied by the Applier.
		/// </summary>
		[Scriptable]
		public void ApplyBuffEffectOnObject(GameObject affectedObject)
		{
			// Each ?. stops the chain quietly: a null object, or one for which GetComponent
			// returns null for BuffComponent, gets no buff and raises no error.
			affectedObject?.GetComponent<BuffComponent>(true)?.BroadcastAddBuffToInstance(buffID, durationInSeconds, Applier);
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Authority, true, false)]
		private void BroadcastBuffAdded(GameObject affectedObject, string buffId)
		{
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Authority, true, false)]
		public void BroadcastBuffResisted(GameObject affectedObject, string buffId, bool immune)
		{
		}

		[Scriptable]
		public void ApplyBuffEffectOnAffectedObjects(List<GameObject> affectedObjects)
		{
			// Null entries are passed on and then skipped by the single-object method, but a null
			// list throws as soon as the foreach starts.
			foreach (GameObject affectedObject in affectedObjects)
				ApplyBuffEffectOnObject(affectedObject);
		}

		[Scriptable]
		public void RemoveBuffEffectOnObject(GameObject affectedObject, int numberOfInstancesToRemove = -1, bool onlyInstancesAppliedBySkillOwner = true)
		{
		}

		[Scriptable]
		public void RemoveBuffEffectOnAffectedObjects(List<GameObject> affectedObjects, int numberOfInstancesToRemove = -1, bool onlyInstancesAppliedBySkillOwner = true)
		{
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Authority, true, false)]
		private void BroadcastBuffRemoved(GameObject affectedObject, string buffId)
		{
		}

		[Scriptable]
		public void AbsorbRandomBuff(GameObject affectedObject)
		{
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Authority, true, false)]
		private void BroadcastAbsorbResult(GameObject affectedObject, bool success)
		{
		}

		[Scriptable]
		public void AddBuffImmunityOnObject(GameObject affectedObject)
		{
		}

		[Scriptable]
		public void AddBuffImmunityOnAffectedObjects(List<GameObject> affectedObjects)
		{
		}

		[Scriptable]
		public void RemoveBuffImmunityOnObject(GameObject affectedObject)
		{
		}

		[Scriptable]
		public void RemoveBuffImmunityOnAffectedObjects(List<GameObject> affectedObjects)
		{
		}

		[Scriptable]
		public void PurgeAllBuffsOnAffectedObjects(List<GameObject> affectedObjects)
		{
		}

		[Scriptable]
		public void PurgeNumberOfBuffsOnAffectedObjects(List<GameObject> affectedObjects)
		{
		}

		[Scriptable]
		public void PurgeStacksOfBuffsOnObject(GameObject affectedObject)
		{
		}

		[Scriptable]
		public void PurgeStacksOfBuffsOnAffectedObjects(List<GameObject> affectedObjects)
		{
		}

		[Scriptable]
		public void CleanseAllDebuffsOnAffectedObjects(List<GameObject> affectedObjects)
		{
		}

		[Scriptable]
		public void CleanseNumberOfDebuffsOnAffectedObjects(List<GameObject> affectedObjects)
		{
		}

		[Scriptable]
		public void CleanseStacksOfDebuffsOnObject(GameObject affectedObject)
		{
		}

		[Scriptable]
		public void CleanseStacksOfDebuffsOnAffectedObjects(List<GameObject> affectedObjects)
		{
		}

		protected virtual void NotifyBuffAdded(GameObject affectedObject)
		{
		}

		protected virtual void BuffAppliedWasRemoved(GameObject affectedObject, BuffData buff)
		{
		}

		protected virtual void PreSendEvent(string eventName)
		{
		}

		protected virtual void PostSendEvent()
		{
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
