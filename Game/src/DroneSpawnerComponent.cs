/*
 * Gives a character a drone spawned from a template and keeps the drone's owner, team and element
 * in step with it. On start, a server or offline instance spawns the drone through SetDrone, while
 * a multiplayer client only subscribes to initial synchronization requests, which call SetDrone
 * again with the current drone. All assignments pass through the DroneObject setter, which
 * releases the previous drone, configures the new one and raises DroneChangedEvent; a handler
 * added in OnCreate turns each change into a DroneObject notification. OnStop clears the drone
 * before the base stop runs.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Aspects;

namespace Game
{
    internal class DroneSpawnerComponent : Ixtarex.Engine.Component, IAIConsiderationSecondaryPositionProvider, IFastAccess
    {
        private string _droneTemplate;
        private GameObject _droneObject;
        private DroneComponent droneComponent;
        private CharacterComponent character;
        private DroneSpawnerComponent.DroneChangedDelegate _droneChangedEvent;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// The owner and team handed to the spawned drone; ushort.MaxValue until assigned.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        public ushort OwnerID { get; set; }

        [Ixtarex.Templates.TemplateIgnore(true)]
        public ushort TeamID { get; set; }

        /// <summary>
        /// Write-only. SpawnDrone reads the template once at start, so a later change spawns
        /// nothing new.
        /// </summary>
        [FileName("All", "*.tx")]
        public string DroneTemplate
        {
            set
            {
                this._droneTemplate = value;
                this.OnPropertyChanged("DroneTemplate");
            }
        }

        [Ixtarex.Templates.TemplateIgnore(true)]
        public GameObject DroneObject
        {
            get
            {
                return this._droneObject;
            }
            // The outgoing drone gives up owner and team only where they still equal ours, so IDs
            // set elsewhere stay. When the new drone has the same element as the old one, it is
            // reset to Element.Count so that it takes the character's element below.
            private set
            {
                this._droneObject = value;
                // A spawned object without a DroneComponent counts as no drone here: the event
                // then reports the change with a null new drone.
                DroneComponent newDrone = this._droneObject != null ? this._droneObject.GetComponent<DroneComponent>() : null;
                DroneComponent oldDrone = this.droneComponent;
                if (this.droneComponent != null)
                {
                    // Example: spawner OwnerID 4 and TeamID 2, old drone OwnerID 4 and TeamID 7:
                    // the owner becomes ushort.MaxValue and the team stays 7.
                    if (this.droneComponent.OwnerID == this.OwnerID)
                        this.droneComponent.OwnerID = ushort.MaxValue;
                    if (this.droneComponent.TeamID == this.TeamID)
                        this.droneComponent.TeamID = ushort.MaxValue;
                    if (newDrone != null && newDrone.Element == this.droneComponent.Element)
                        newDrone.Element = Element.Count;
                }
                this.droneComponent = newDrone;
                if (this.droneComponent != null)
                {
                    this.droneComponent.OwnerID = this.OwnerID;
                    this.droneComponent.TeamID = this.TeamID;
                    // The drone follows, and dies with, the character that spawned it.
                    this.droneComponent.SetOwner(this.character);
                    // Raised before the element is filled in below, so handlers can still see
                    // Element.Count on the new drone.
                    if (this._droneChangedEvent != null)
                        this._droneChangedEvent(oldDrone, this.droneComponent);
                    if (this.droneComponent.Element != Element.Count)
                        return;
                    // Without a character the drone keeps Element.Count.
                    DroneComponent droneComponent2 = this.droneComponent;
                    if (this.character != null)
                        droneComponent2.Element = this.character.Element;
                }
                else
                {
                    // Clearing the drone still raises the event, with null as the new drone, so
                    // listeners can drop the old one.
                    if (this._droneChangedEvent == null)
                        return;
                    this._droneChangedEvent(oldDrone, null);
                }
            }
        }

        public event DroneSpawnerComponent.DroneChangedDelegate DroneChangedEvent
        {
            add
            {
                this._droneChangedEvent = (DroneSpawnerComponent.DroneChangedDelegate)System.Delegate.Combine(this._droneChangedEvent, value);
            }
            remove
            {
                this._droneChangedEvent = (DroneSpawnerComponent.DroneChangedDelegate)System.Delegate.Remove(this._droneChangedEvent, value);
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // Cached once here; the DroneObject setter hands it to each new drone as owner and
            // reads its element.
            this.character = this.GetComponent<CharacterComponent>(true);
            // ushort.MaxValue marks owner and team as not yet assigned.
            this.OwnerID = ushort.MaxValue;
            this.TeamID = ushort.MaxValue;
            // Subscribed once per creation; every change, including a removal, sends a DroneObject
            // notification with the object now held.
            this.DroneChangedEvent += (oldDrone, newDrone) =>
            {
                this.Notify(this.DroneObject, "DroneObject");
            };
        }

        public override void OnStart()
        {
            base.OnStart();
            this.SpawnDrone();
        }

        public override void OnStop()
        {
            // Going through the setter releases the drone's owner and team IDs and raises
            // DroneChangedEvent with a null drone.
            this.DroneObject = null;
            base.OnStop();
            MultiplayerComponent multiplayer = this.GetComponent<MultiplayerComponent>(false);
            if (multiplayer != null)
                multiplayer.InitialSynchronizationRequested -= this.InitialSynchronizationRequested;
        }

        private void SpawnDrone()
        {
            // A multiplayer client spawns nothing itself; it only answers initial synchronization
            // requests.
            if (new Game.Util.ApplicationRole(World).IsClientMultiplayer)
            {
                MultiplayerComponent multiplayer = this.GetComponent<MultiplayerComponent>(false);
                if (multiplayer != null)
                    multiplayer.InitialSynchronizationRequested += this.InitialSynchronizationRequested;
            }
            else
            {
                // A second spawn while a drone is held is logged and skipped, keeping the first
                // drone.
                if (this.DroneObject != null)
                    Ixtarex.Log.Error(this.GameObject.Name + " already had a drone when it tried to spawn a new one (Random spawn?)");
                else
                    this.SetDrone(GameObject.Spawn(this._droneTemplate, this.GameObject));
            }
        }

        [Remote(RemoteAttribute.Permission.Master)]
        private void SetDrone(GameObject droneObject)
        {
            this.DroneObject = droneObject;
            // The check runs after assignment, so a drone lacking DroneComponent is still stored
            // in DroneObject while the component reference stays null.
            if (this.DroneObject.GetComponent<DroneComponent>() == null)
                Ixtarex.Log.Error("Spawning drone " + this._droneTemplate + " that has no DroneComponent at " + this.GameObject.Name);
        }

        private void InitialSynchronizationRequested(
          MultiplayerComponent.InitialSynchronizationType arg1,
          RemoteSource arg2)
        {
            // Assigning the held drone again runs the setter with the same drone on both sides:
            // its IDs are released and set back, and since its element equals itself it is reset
            // to Count and then to the character's element.
            GameObject droneObject = this.DroneObject;
            if (!(droneObject != null))
                return;
            this.SetDrone(droneObject);
        }

        /// <summary>
        /// Writes fields directly, so no owner, team or element handling and no event happen.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (DroneSpawnerComponent.__FastAccessMap.TryGetValue(new FastTokenKey(token, level), out int type))
            {
                switch (type)
                {
                    case 1010:
                        this._droneTemplate = (string)value;
                        break;
                    case 1036:
                        this._droneChangedEvent = (DroneSpawnerComponent.DroneChangedDelegate)value;
                        break;
                    case 1151:
                        this._droneObject = (GameObject)value;
                        break;
                }
            }
        }

        /// <summary>
        /// oldDrone is null for the first drone; newDrone is null when the drone is removed or
        /// lacks a DroneComponent.
        /// </summary>
        public delegate void DroneChangedDelegate(
          DroneComponent oldDrone,
          DroneComponent newDrone);
    }
}
