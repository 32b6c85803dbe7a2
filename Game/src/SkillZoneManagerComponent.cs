/*
 * Spawns skill zones for its game object, either at a world position or on a target object, and
 * turns the zones' callbacks into scriptable events. Each placement takes a zone id from the
 * shared SkillEffectSharedData, spawns the template that OnStart copied into UsedZoneTemplate,
 * hands the new zone's ZoneComponent the durations, and raises OnZoneAdded. The spawn calls
 * receive OnTransmitRemoteCall, which files SkillZoneComponent zones in spawnedZones under their
 * network id. Expiry, enter and exit callbacks then go through the Broadcast methods, which find
 * the zone by that id before raising OnZoneExpired, OnObjectEnteredZone or OnObjectExitedZone. The
 * remote Broadcast placements take an optional zone id and write it to the shared NextZoneId
 * before placing.
 */
namespace Game
{
    using Ixtarex.Aspects;
    using Ixtarex.Collections;
    using Ixtarex.Engine;
    using Ixtarex.Logs;
    using Ixtarex.Sequences;
    using Ixtarex.Templates;
    using Ixtarex.Util;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel;
    using System.Net.Http;
using Component = Ixtarex.Engine.Component;

    [Component("Skills/Projectile Launcher")]
    [Scriptable]
    internal partial class SkillZoneManagerComponent : SkillEffectComponent, IZoneManager, IFastAccess
    {
        /// <summary>
        /// Subscriptions are stored in the fastAccess handler fields below, and the raising code
        /// invokes those fields directly, so the add and remove accessors here are the only way in
        /// from scripts.
        /// </summary>
        [Scriptable]
        public event EventHandler<ZoneEventArgs> OnZoneTick { add { fastAccessOnZoneTickHandlers += value; } remove { fastAccessOnZoneTickHandlers -= value; } }
        [Scriptable]
        public event EventHandler<ZoneEventArgs> OnZoneExpired { add { fastAccessOnZoneExpiredHandlers += value; } remove { fastAccessOnZoneExpiredHandlers -= value; } }
        [Scriptable]
        public event EventHandler<ZoneEventArgs> OnZoneAnticipationFinished { add { } remove { } }
        [Scriptable]
        public event EventHandler<ZonePresenceEventArgs> OnObjectEnteredZone { add { fastAccessOnObjectEnteredZoneHandlers += value; } remove { fastAccessOnObjectEnteredZoneHandlers -= value; } }
        [Scriptable]
        public event EventHandler<ZonePresenceEventArgs> OnObjectExitedZone { add { fastAccessOnObjectExitedZoneHandlers += value; } remove { fastAccessOnObjectExitedZoneHandlers -= value; } }
        [Scriptable]
        public event EventHandler<ZonePresenceEventArgs> OnProjectileEnteredZone { add { } remove { } }
        [Scriptable]
        public event EventHandler<ZonePresenceEventArgs> OnProjectileExitedZone { add { } remove { } }
        [Scriptable]
        public event EventHandler<ZoneEventArgs> OnZoneFillingCompleted { add { } remove { } }
        [Scriptable]
        public event EventHandler<ZoneEventArgs> OnZoneRotationCompleted { add { } remove { } }
        /// <summary>
        /// Raised once per successful spawn by InvokeOnZoneAdded, with PlacedOn set only for
        /// placements on an object.
        /// </summary>
        [Scriptable]
        public event EventHandler<ZoneAddedEventArgs> OnZoneAdded { add { fastAccessOnZoneAddedHandlers += value; } remove { fastAccessOnZoneAddedHandlers -= value; } }
        [Scriptable]
        public event EventHandler<ZoneEventArgs> OnZoneDestroyed { add { } remove { } }

        [FileName(".tx", "*.*"), VisibleIf("UseAutomaticTemplateSelectionByElement")]
        public string MissingZoneTemplate { set { } }

        /// <summary>
        /// The value lands in fastAccessString0 and reaches placements only when
        /// UpdateUsedZoneTemplate copies it, which the shown code does in OnStart.
        /// </summary>
        [FileName("*.tx", "*.*")]
        public string ZoneTemplate { set { fastAccessString0 = value; } }

        /// <summary>
        /// Read by every placement as the base template name; it stays null until OnStart has run.
        /// </summary>
        [TemplateIgnore(true), Browsable(false), PrePoolDynamic("NumberOfInstancesToPool", "MaxNumberOfInstancesToPool")]
        public string UsedZoneTemplate { private set; get; }
        public bool UseAutomaticTemplateSelectionByElement { set { } }
        public bool UseAutomaticAwakenedTemplateSelection { set { } }

        public int NumberOfInstancesToPool { set { } }
        public int MaxNumberOfInstancesToPool { set { } }

        /// <summary>
        /// Used both as the timer length for zones placed at a position and as the duration handed
        /// to each zone's ZoneComponent.
        /// </summary>
        public Time Duration { set; private get; }
        public Time AnticipationDuration { set; private get; }
        public Vector3 Offset { set; private get; }
        public GameObject.Space Space { set { fastAccessEnum0 = value; } }
        public bool SpawnAtFloorHeight { set { } }

        /// <summary>
        /// Of these, String0 is copied into UsedZoneTemplate at start, Bool0 and Bool1 steer
        /// GetUsedTemplateToUse, Enum0 picks the spawn space and Bool2 asks for floor height on
        /// real zones.
        /// </summary>
        private string fastAccessString0; //ZoneTemplate
        private string fastAccessString1; //MissingZoneTemplate
        private bool fastAccessBool0; //UseAutomaticTemplateSelectionByElement
        private bool fastAccessBool1; //UseAutomaticAwakenedTemplateSelection
        private string fastAccessString2; //UsedZoneTemplate
        private int fastAccessInt0; //NumberOfInstancesToPool
        private int fastAccessInt1; //MaxNumberOfInstancesToPool
        private Ixtarex.Engine.GameObject.Space fastAccessEnum0; //Space
        private bool fastAccessBool2; //SpawnAtFloorHeight

        private EventHandler<ZoneEventArgs> fastAccessOnZoneTickHandlers;
        private EventHandler<ZoneEventArgs> fastAccessOnZoneExpiredHandlers;
        private EventHandler<ZoneEventArgs> fastAccessOnZoneAnticipationFinishedHandlers;
        private EventHandler<ZonePresenceEventArgs> fastAccessOnObjectEnteredZoneHandlers;
        private EventHandler<ZonePresenceEventArgs> fastAccessOnObjectExitedZoneHandlers;
        private EventHandler<ZonePresenceEventArgs> fastAccessOnProjectileEnteredZoneHandlers;
        private EventHandler<ZonePresenceEventArgs> fastAccessOnProjectileExitedZoneHandlers;
        private EventHandler<ZoneEventArgs> fastAccessOnZoneFillingCompletedHandlers;
        private EventHandler<ZoneEventArgs> fastAccessOnZoneRotationCompletedHandlers;
        private EventHandler<ZoneAddedEventArgs> fastAccessOnZoneAddedHandlers;
        private EventHandler<ZoneEventArgs> fastAccessOnZoneDestroyedHandlers;

        /// <summary>
        /// Null until the first spawn reports a zone to OnTransmitRemoteCall; the Broadcast lookups
        /// check for null, so an event for an id that was never filed does nothing.
        /// </summary>
        private Dictionary<int, SkillZoneComponent> spawnedZones;

        public override bool EffectInProgress { get; }
        protected override bool ShowPrePoolConditionString { get; }
        public int NextNetworkId { private set; get; }

        private int fastAccessInt2;

        /// <summary>
        /// The zone ids and the zone spawning this manager's placements share.
        /// </summary>
        private readonly SkillEffectSharedData skillEffectSharedData = new SkillEffectSharedData();

        private NavMeshComponent navMesh;

        /// <summary>
        /// Must run before any placement, since placements read UsedZoneTemplate rather than
        /// ZoneTemplate directly.
        /// </summary>
        public override void OnStart()
        {
            this.UpdateUsedZoneTemplate();
        }

        public override void OnStop()
        {
        }

        /// <summary>
        /// Shared path of the at-position placements. The id is allocated first because both the
        /// expiry timer and the spawn need it, so they refer to the same zone.
        /// </summary>
        private void PlaceZoneAtPosition(Vector3 position, Vector3 dir, bool anticipation)
        {
            int zoneId = this.skillEffectSharedData.AllocateNewZoneId();
            // Only real zones get a timer; when Duration elapses it expires the zone by id through
            // BroadcastZoneExpired, the same route a remote expiry takes.
            if (!anticipation)
                this.GameObject.AddComponent<TimerComponent>().Set(true, this.Duration, timer => this.BroadcastZoneExpired(zoneId));

            GameObject.Space spaceToUse = this.fastAccessEnum0;
            // An anticipation never follows the object: with Space set to Object it spawns in
            // World space, while a real zone keeps Object.
            if (anticipation && this.fastAccessEnum0 == GameObject.Space.Object)
                spaceToUse = GameObject.Space.World;

            Vector3 ownerFrontDir = dir;
            // A zero-length direction, such as (0,0,0), falls back to the direction the owner
            // faces, its world rotation applied to Vector3.Front.
            if (ownerFrontDir.LengthSq == 0.0f)
                ownerFrontDir = this.GameObject.WorldRotation * Vector3.Front;

            string selectedTemplate = this.GetUsedTemplateToUse(this.GameObject, this.UsedZoneTemplate, anticipation);

            // Anticipations are never snapped to the floor, even when SpawnAtFloorHeight is set.
            bool spawnAtFloorHeight = this.fastAccessBool2 && !anticipation;
            GameObject gameObj = this.skillEffectSharedData.SpawnZoneAtPosition(this.GameObject, selectedTemplate,
                position, spawnAtFloorHeight, spaceToUse, this.Offset, ownerFrontDir, this.OnTransmitRemoteCall, zoneId);
            // If the spawned object has no ZoneComponent, PlaceZone is skipped but OnZoneAdded is
            // still raised for the non-null object.
            gameObj?.GetComponent<ZoneComponent>()?.PlaceZone(this, this.Duration, this.AnticipationDuration, anticipation);
            if (gameObj != null)
                this.InvokeOnZoneAdded(gameObj);
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Proxies)]
        public void BroadcastPlaceZoneAtPosition(Vector3 position, Vector3 dir, bool anticipation, int zoneId = -1)
        {
            // A non-negative zoneId is written to NextZoneId before the placement calls
            // AllocateNewZoneId; the default -1 leaves the shared counter as it is.
            if (zoneId >= 0) this.skillEffectSharedData.NextZoneId = zoneId;
            this.PlaceZoneAtPosition(position, dir, anticipation);
        }

        [Scriptable]
        public void PlaceZoneAtPosition(Vector3 position, Vector3 dir)
        {
            this.PlaceZoneAtPosition(position, dir, false);
        }

        [Scriptable]
        public void PlaceAnticipationAtPosition(Vector3 position, Vector3 dir)
        {
            this.PlaceZoneAtPosition(position, dir, true);
        }

        private void PlaceZoneOnObject(GameObject affectedObject, bool anticipation, Vector3? frontDir = null,
            string objectOwnerComponent = null)
        {
            // Takes the zone id here, then hands the actual spawn to the overload that receives
            // the id.
            int zoneId = this.skillEffectSharedData.AllocateNewZoneId();
            this.PlaceZoneOnObject(zoneId, affectedObject, anticipation, frontDir);
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Proxies)]
        public void BroadcastPlaceZoneOnObject(GameObject affectedObject, bool anticipation, Vector3? frontDir = null, int zoneId = -1)
        {
            // Same id seeding as BroadcastPlaceZoneAtPosition, done before the placement allocates
            // its id.
            if (zoneId >= 0) this.skillEffectSharedData.NextZoneId = zoneId;
            this.PlaceZoneOnObject(affectedObject, anticipation, frontDir);
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Proxies)]
        public void BroadcastPlaceZoneOnProjectileObject(int projectileId, bool anticipation, Vector3? frontDir = null, int zoneId = -1,
            string projectileLauncherName = null)
        {
            if (zoneId >= 0) this.skillEffectSharedData.NextZoneId = zoneId;
            // Scans every SkillProjectileComponent under the world root for a matching
            // ProjectileId; when none matches, affectedObject is null and the placement goes on
            // with it.
            GameObject affectedObject = World.Root.GetComponentsInChildren<SkillProjectileComponent>().FirstOrDefault(projectile => projectile.ProjectileId == projectileId)?.GameObject;
            this.PlaceZoneOnObject(affectedObject, anticipation, frontDir, projectileLauncherName);
        }

        private void PlaceZoneOnObject(int zoneId, GameObject affectedObject, bool anticipation, Vector3? frontDir = null)
        {
            GameObject.Space spaceToUse = this.fastAccessEnum0;
            // Same rule as for at-position placements: an anticipation in Object space is spawned
            // in World space.
            if (anticipation && this.fastAccessEnum0 == GameObject.Space.Object)
                spaceToUse = GameObject.Space.World;

            Vector3 ownerFrontDir;
            string selectedTemplate;
            // A given front direction also switches the template lookup to the affected object's
            // character; without one, both the direction and the template come from the owner.
            if (frontDir.HasValue)
            {
                ownerFrontDir = frontDir.GetValueOrDefault();
                selectedTemplate = this.GetUsedTemplateToUse(affectedObject, this.UsedZoneTemplate, anticipation);
            }
            else
            {
                ownerFrontDir = this.GameObject.WorldRotation * Vector3.Front;
                selectedTemplate = this.GetUsedTemplateToUse(this.GameObject, this.UsedZoneTemplate, anticipation);
            }

            bool spawnAtFloorHeight = this.fastAccessBool2 && !anticipation;

            GameObject gameObject = this.skillEffectSharedData.SpawnZoneOnObject(this.GameObject, selectedTemplate, affectedObject,
                spawnAtFloorHeight, spaceToUse, this.Offset, ownerFrontDir, this.OnTransmitRemoteCall, zoneId);
            // Besides the durations, the zone receives the target, the offset and the chosen space
            // so it can be placed relative to the target.
            gameObject?.GetComponent<ZoneComponent>()?.PlaceZoneOnObject(this, this.Duration, this.AnticipationDuration, affectedObject, this.Offset, spaceToUse, anticipation);
            if (gameObject != null)
                this.InvokeOnZoneAdded(gameObject, affectedObject);
        }

        [Scriptable]
        public void PlaceZoneOnObject(GameObject affectedObject, Vector3? frontDir = null, string objectOwnerComponent = null)
        {
            this.PlaceZoneOnObject(affectedObject, false, frontDir, objectOwnerComponent);
        }

        [Scriptable]
        public void PlaceAnticipationOnObject(GameObject affectedObject, Vector3? frontDir = null, string objectOwnerComponent = null)
        {
            this.PlaceZoneOnObject(affectedObject, true, frontDir, objectOwnerComponent);
        }

        private void PlaceZoneOnAffectedObjects(List<GameObject> affectedObjects, bool anticipation, string objectsOwnerComponent = null)
        {
        }

        [Scriptable]
        public void PlaceZoneOnAffectedObjects(List<GameObject> affectedObjects, string objectsOwnerComponent = null)
        {
        }

        [Scriptable]
        public void PlaceAnticipationOnAffectedObjects(List<GameObject> affectedObjects, string objectsOwnerComponent = null)
        {
        }

        [Scriptable]
        public void RemoveZone(GameObject zone)
        {
            // The zone must be non-null and carry a ZoneComponent, since the component is used
            // without a null check.
            zone.GetComponent<ZoneComponent>().DestroyZone();
        }

        /// <summary>
        /// Tick is raised locally with no id lookup, so it fires for any zone that calls it, filed
        /// or not.
        /// </summary>
        public void Tick(ZoneComponent zone)
        {
            this.fastAccessOnZoneTickHandlers?.Invoke(this, new ZoneEventArgs { Zone = zone.GameObject });
        }

        /// <summary>
        /// Routes a local expiry through the id-based broadcast so local and remote expiries take
        /// one path.
        /// </summary>
        public void ZoneExpired(ZoneComponent zone)
        {
            this.BroadcastZoneExpired(zone.ZoneNetworkId);
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Proxies)]
        public void BroadcastZoneExpired(int zoneId)
        {
            SkillZoneComponent zone;
            // Unknown ids do nothing. For a filed zone the handlers run first and see the zone
            // still in place, then RemoveZone destroys it.
            if (this.spawnedZones != null && this.spawnedZones.TryGetValue(zoneId, out zone))
            {
                this.fastAccessOnZoneExpiredHandlers?.Invoke(this, new ZoneEventArgs { Zone = zone.GameObject });
                this.RemoveZone(zone.GameObject);
            }
        }

        public void ZoneAnticipationFinished(ZoneComponent zone)
        {
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Proxies)]
        public void BroadcastZoneAnticipationFinished(int zoneId)
        {
        }

        public void ObjectEntered(ZoneComponent zone, GameObject objectWhichEntered)
        {
            // Converts the zone to its network id, so the event fires only for zones this manager
            // filed in spawnedZones.
            this.BroadcastObjectEntered(zone.ZoneNetworkId, objectWhichEntered);
        }

        /// <summary>
        /// Raised for the zone of that id this manager spawned.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Proxies)]
        public void BroadcastObjectEntered(int zoneId, GameObject objectWhichEntered)
        {
            SkillZoneComponent zone;
            if (this.spawnedZones != null && this.spawnedZones.TryGetValue(zoneId, out zone))
                this.fastAccessOnObjectEnteredZoneHandlers?.Invoke(this, new ZonePresenceEventArgs { Zone = zone.GameObject, Object = objectWhichEntered });
        }

        public void ObjectExited(ZoneComponent zone, GameObject objectWhichExited)
        {
            // Like ObjectEntered: the exit is resolved by network id and dropped when the id is
            // not filed.
            this.BroadcastObjectExited(zone.ZoneNetworkId, objectWhichExited);
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Proxies)]
        public void BroadcastObjectExited(int zoneId, GameObject objectWhichExited)
        {
            SkillZoneComponent zone;
            if (this.spawnedZones != null && this.spawnedZones.TryGetValue(zoneId, out zone))
                this.fastAccessOnObjectExitedZoneHandlers?.Invoke(this, new ZonePresenceEventArgs { Zone = zone.GameObject, Object = objectWhichExited });
        }

        public void ProjectileEntered(ZoneComponent zone, GameObject projectileWhichEntered)
        {
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Proxies)]
        public void BroadcastProjectileEntered(int zoneId, GameObject projectileWhichEntered)
        {
        }

        public void ProjectileExited(ZoneComponent zone, GameObject projectileWhichExited)
        {
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Proxies)]
        public void BroadcastProjectileExited(int zoneId, GameObject projectileWhichExited)
        {
        }

        public void ZoneFillingCompleted(ZoneComponent zone, bool retracting)
        {
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Proxies)]
        public void BroadcastZoneFillingCompleted(int zoneId, bool retracting)
        {
        }

        public void ZoneRotationCompleted(ZoneComponent zone)
        {
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Proxies)]
        public void BroadcastZoneRotationCompleted(int zoneId)
        {
        }

        public void ZoneDestroyed(ZoneComponent zone)
        {
            // Dictionary.Remove of an id that is not present does nothing; the map itself is
            // created by the first spawn's OnTransmitRemoteCall.
            this.spawnedZones.Remove(zone.ZoneNetworkId);
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Proxies)]
        public void BroadcastZoneDestroyed(int zoneId)
        {
        }

        private void InvokeOnZoneAdded(GameObject zone, GameObject placedOn = null)
        {
            // placedOn stays null for zones spawned at a position and holds the target for zones
            // placed on an object.
            this.fastAccessOnZoneAddedHandlers?.Invoke(this, new ZoneAddedEventArgs { Zone = zone, PlacedOn = placedOn });
        }

        /// <summary>
        /// The template the placements spawn: ZoneTemplate (GetUsedTemplateToUse picks the
        /// element's one from it).
        /// </summary>
        private void UpdateUsedZoneTemplate()
        {
            this.UsedZoneTemplate = this.fastAccessString0;
        }

        private void CharacterPropertyChanged(Component sender, string propertyName)
        {
        }

        [Scriptable]
        public void PlaceFillingHorizontalRectangleZoneAtPosition(Vector3 position, Vector3 dir, HorizontalRectangleFillingMode fillingMode)
        {
            // Ends in the plain at-position placement with anticipation false, by way of the
            // private overload that takes the filling mode.
            this.PlaceZoneAtPosition(position, dir, fillingMode, false);
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Proxies)]
        public void BroadcastPlaceFillingHorizontalRectangleZoneAtPosition(Vector3 position, Vector3 dir, HorizontalRectangleFillingMode fillingMode, int zoneId = -1)
        {
            // Seeds NextZoneId the same way as the other Broadcast placements, then goes through
            // the scriptable method.
            if (zoneId >= 0) this.skillEffectSharedData.NextZoneId = zoneId;
            this.PlaceFillingHorizontalRectangleZoneAtPosition(position, dir, fillingMode);
        }

        /// <summary>
        /// Places a filling rectangle zone at the position: the zone is placed as any other (no
        /// zone part reads a filling mode).
        /// </summary>
        private void PlaceZoneAtPosition(Vector3 position, Vector3 dir, HorizontalRectangleFillingMode fillingMode, bool anticipation)
        {
            this.PlaceZoneAtPosition(position, dir, anticipation);
        }

        /// <summary>
        /// The zone template to spawn for obj: usedTemplate, or, with the automatic selection by
        /// element, the one of obj's character's element (its awakened one when asked), composed as
        /// the projectile launcher composes it. An anticipation spawns the same zone, which shows
        /// its own anticipation visual.
        /// </summary>
        private string GetUsedTemplateToUse(GameObject obj, string usedTemplate, bool anticipation)
        {
            CharacterComponent character = obj != null ? obj.GetComponent<CharacterComponent>() : null;
            // Any of selection off, no character or no base template returns usedTemplate
            // unchanged, so a null obj is handled.
            if (!this.fastAccessBool0 || character == null || usedTemplate == null)
                return usedTemplate;
            string element = character.Element != Element.NotSet ? character.Element.ToString() : "Default";
            // For an element printing as X and usedTemplate "Zone.tx", the result is
            // "XAwakened/Zone.tx" with Bool1 set, else "X/Zone.tx"; an element of NotSet gives
            // "Default/Zone.tx".
            return element + (this.fastAccessBool1 ? "Awakened/" : "/") + usedTemplate;
        }

        /// <summary>
        /// Keeps a zone just spawned under its id, so that the remote calls naming a zone by its id
        /// find it.
        /// </summary>
        private void OnTransmitRemoteCall(ZoneComponent zone)
        {
            // Created on first use, so spawnedZones is null until some zone has been reported.
            if (this.spawnedZones == null)
                this.spawnedZones = new Dictionary<int, SkillZoneComponent>();
            SkillZoneComponent skillZone = zone as SkillZoneComponent;
            // Zones of other ZoneComponent types are not filed, so the Broadcast lookups never
            // find them; a repeated id replaces the earlier entry.
            if (skillZone != null)
                this.spawnedZones[zone.ZoneNetworkId] = skillZone;
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
