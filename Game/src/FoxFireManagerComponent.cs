using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using System;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// FoxFireManagerComponent handles Fox Fire visuals on all character
    /// There is a single FoxFireManagerComponent per Gameplay
    /// </summary>
    [Scriptable]
    [Component("Skills/SkillSpecific/Fox Fire Manager")]
    class FoxFireManagerComponent : Component
    {
        /// <summary>
        /// True only for the server role; only the server path of AddFoxFireOnObject fills the
        /// foxFires table.
        /// </summary>
        [Scriptable]
        public bool IsHeadless {
            get {
                return _applicationRole.IsMultiplayerServer;
            }
        }

        // the list of fox fire
        private Dictionary<GameObject, FoxFire> foxFires = new Dictionary<GameObject, FoxFire>();
        // a count of the total number of fox fire components in the arena
        private int numberOfFoxFireComponents;
        // the maximum number of fox fire components that can exist in the arena
        private int maxNumberOfFoxFireComponents = 1;

        #region Exposed Parameters
        public float FoxFireDurationInSeconds
        {
            set
            {
            }
        }
        #endregion

        #region Events
        [Scriptable]
        public event EventHandler<FoxFireEventArgs> FoxFireUpdateEvent = null;
        [Scriptable]
        public event EventHandler<FoxFireEventArgs> FoxFireNeedCreationEvent = null;
        [Scriptable]
        public event EventHandler<FoxFireEventArgs> FoxFireTimeoutEvent = null;
        #endregion

        #region Private Variables
        /// <summary>
        /// Per-target entry holding the accumulated stack count and the component whose stop event
        /// removes the entry.
        /// </summary>
        private class FoxFire
        {
            public int NumberOfFoxFire = 0;
            public SkillFoxFireComponent FoxFireComponent = null;
        };

        private Game.Util.ApplicationRole _applicationRole;

        private Game.Util.ApplicationRole ApplicationRole
        {
            get
            {
                return _applicationRole;
            }
        }
        #endregion

        #region Events Reporting
        /// <summary>
        /// Event arguments for the respective events invoked by the <see cref="FoxFireManagerComponent"/>
        /// </summary>
        public class FoxFireEventArgs : SkillEventArgs
        {
            private GameObject affectedObject;
            private int numberOfFoxFire;

            public int NumberOfFoxFire
            {
                set
                {
                    numberOfFoxFire = value;
                }
            }

            public GameObject AffectedObject
            {
                set
                {
                    affectedObject = value;
                }
            }

            public FoxFireEventArgs(GameObject affectedObject, int numberOfFoxFire)
            {
                AffectedObject = affectedObject;
                NumberOfFoxFire = numberOfFoxFire;
            }
        }
        #endregion

        /// <summary>
        /// Detonates/exlodes the fox fire for the given affected object.
        /// </summary>
        /// <param name="affectedObject">GameObject that is affected by the fox fire.</param>
        [Scriptable]
        public void DetonateFoxFire(GameObject affectedObject)
        {
            // if there isn't any fox fire remaining, return
            if (foxFires.Count <= 0)
            {
                return;
            }

            Log.Debug("Detonating Fox Fire; Number of remaining fox fires: " + foxFires.Count, "Skills");

            // detonate all the fox fires in the list by stopping them
            GameObject[] foxFireTargets = new GameObject[foxFires.Count];
            // Keys and values are copied into arrays first, so the loop is unaffected if a
            // detonation raises FoxFireStoppedEvent and RemoveFoxFire edits the dictionary.
            // Dictionary keys and values enumerate in the same order, so index i pairs them.
            foxFires.Keys.CopyTo(foxFireTargets, 0);
            FoxFire[] foxFireEffects = new FoxFire[foxFires.Count];
            foxFires.Values.CopyTo(foxFireEffects, 0);

            for (int i = 0; i < foxFireTargets.Length; i++)
            {
                // Entries with a missing target or component are skipped, but the Clear below
                // still drops them.
                if (null == foxFireTargets[i] || null == foxFireEffects[i].FoxFireComponent)
                {
                    continue;
                }

                foxFireEffects[i].FoxFireComponent.DetonateFoxFire();
            }

            foxFires.Clear();
        }

        /// <summary>
        /// Adds fox fire on the designated character equal to the amount of fox fire components in the fox fire gameobject
        /// </summary>
        /// <param name="affectedCharacter">Affected character to add fox fire on.</param>
        /// <param name="foxFireComponent">Fox fire component passed in by the FoxFireComponent.</param>
        /// <param name="numberOfFoxFire">The number of fox fire parameter passed in by the Fox Fire Component.</param>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Any, true, false)]
        public void AddFoxFireOnObject(CharacterComponent affectedCharacter, SkillFoxFireComponent foxFireComponent, int numberOfFoxFire)
        {        
            // for the time being, the server handles the updating of fox fires and vfx
            if (!IsHeadless)
            {
                // update the fox fire amount
                OnFoxFireUpdate(affectedCharacter.GameObject, numberOfFoxFire);

                // update how fox fire effects applied visually
                OnFoxFireNeedCreation(affectedCharacter.GameObject, numberOfFoxFire);
                // Clients only relay the count they were sent to the visual events and keep no
                // table; counting happens on the server path below.
                return;
            }

            FoxFire foxFire;

            // check if the dictionary already contains this Game object or not
            if (foxFires.TryGetValue(affectedCharacter.GameObject, out foxFire))
            {
                // An existing target bypasses the cap and only accumulates more stacks.
                Log.Debug("Trying to add another fox fire on target!", "Skills");
            }
            else
            {
                if (numberOfFoxFireComponents >= maxNumberOfFoxFireComponents)
                {
                    Log.Debug("Max Number of Fox Fires reached!", "Skills");
                    return;
                }

                foxFire = new FoxFire();
                foxFire.FoxFireComponent = foxFireComponent;
                // RemoveFoxFire is subscribed here so the entry disappears when this component
                // stops.
                foxFire.FoxFireComponent.FoxFireStoppedEvent += RemoveFoxFire;

                foxFires.Add(affectedCharacter.GameObject, foxFire);
            }

            // Stacks accumulate per target: adding 2 and then 1 reports 3.
            foxFire.NumberOfFoxFire += numberOfFoxFire;

            // update the fox fire amount
            OnFoxFireUpdate(affectedCharacter.GameObject, foxFire.NumberOfFoxFire);

            // this will account for adding fox fire when the target has died; there will be a instantiation of the new fx object
            if (foxFire.NumberOfFoxFire < numberOfFoxFireComponents)
            {
                OnFoxFireNeedCreation(affectedCharacter.GameObject, foxFire.NumberOfFoxFire);
            }
        }

        /// <summary>
        /// Removes the fox fire tracked for the given object. This is sent from fox fire component when it stops.
        /// </summary>
        /// <param name="affectedObject">GameObject of the affected gameobject.</param>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Any, true, false)]
        private void RemoveFoxFire(GameObject affectedObject)
        {
            if (foxFires.ContainsKey(affectedObject))
            {
                foxFires.Remove(affectedObject);
            }
        }

        /// <summary>
        /// Registers the fox fire component in this Manager to keep track of the fox fire components.
        /// </summary>
        /// <param name="foxFireComponent">Skill Fox Fire Component that is subscribed to this manager.</param>
        public void RegisterFoxFireComponent(SkillFoxFireComponent foxFireComponent)
        {
            // Only a counter; the component itself is not stored. Register and Unregister calls
            // must pair, because the count has no lower bound.
            ++numberOfFoxFireComponents;
        }

        /// <summary>
        /// Unregisters the fox fire component which has detonated itself.
        /// </summary>
        /// <param name="foxFireComponent">The fox fire component that has detonated.</param>
        public void UnregisterFoxFireComponent(SkillFoxFireComponent foxFireComponent)
        {
            --numberOfFoxFireComponents;
        }

        /// <summary>
        /// Fires the event when the fox fire is updated on given Game object
        /// </summary>
        /// <param name="affectedObject">GameObject that has been affected by the fox fire.</param>
        /// <param name="numberOfFoxFires">The number of fox fire components on the affected obj</param>
        private void OnFoxFireUpdate(GameObject affectedObject, int numberOfFoxFires)
        {
            if (null != FoxFireUpdateEvent)
            {
                FoxFireUpdateEvent(this, new FoxFireEventArgs(affectedObject, numberOfFoxFires));
            }
        }

        /// <summary>
        /// Fires the event for needing more fox fire components
        /// </summary>
        /// <param name="affectedObject">GameObject that the fox fire is on</param>
        /// <param name="numberOfFoxFires">the total number of fox fire components for that GameObject</param>
        private void OnFoxFireNeedCreation(GameObject affectedObject, int numberOfFoxFires)
        {
            if (null != FoxFireNeedCreationEvent)
            {
                FoxFireNeedCreationEvent(this, new FoxFireEventArgs(affectedObject, numberOfFoxFires));
            }
        }

        /// <summary>
        /// Fires the event when the fox fire has timed out on affected gameobject
        /// </summary>
        /// <param name="affectedObject">GameObject that has been affected by the fox fire.</param>
        /// <param name="numberOfFoxFires">The number of fox fire on the affected GameObject.</param>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Any, true, false)]
        private void OnFoxFireTimeout(GameObject affectedObject, int numberOfFoxFires)
        {
            if (null != FoxFireTimeoutEvent)
            {
                FoxFireTimeoutEvent(this, new FoxFireEventArgs(affectedObject, numberOfFoxFires));
            }
        }

        /// <summary>
        /// Called when the fox fire target dies.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Damage event argument.</param>
        private void OnFoxFireTargetDeath(object sender, DamageReceivedEventArgs e)
        {
            // Runs only when not headless and only for a target present in foxFires. After raising
            // the timeout, it unsubscribes itself from that character.
            if (null != FoxFireTimeoutEvent && !IsHeadless)
            {
                CharacterComponent character = (sender as CharacterComponent);
                if (character != null)
                {
                    FoxFire foxFire;

                    if (foxFires.TryGetValue(character.GameObject, out foxFire))
                    {
                        FoxFireTimeoutEvent(this, new FoxFireEventArgs(character.GameObject, foxFire.NumberOfFoxFire));
                        character.Health.DamageReceivedEvent -= OnFoxFireTargetDeath;
                    }
                }
            }
        }
    }
}
