using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    /// <summary>
    /// Component used to launch a projectile.
    /// Execute projectile skills using this component as the parent of every projectile skill.
    /// This component contains all the settings for all the projectiles.
    /// </summary>
    [Scriptable, Component("Skills/Projectile Launcher", false)]
    partial class SkillProjectileLauncherComponent : SkillEffectComponent, IBonePositionRequester, IFastAccess
    {
        #region Members
        /// <summary>
        /// VisibleIf names UseAutomaticTemplateSelectionByElement as a string, so renaming that
        /// property breaks this editor condition without a compile error.
        /// </summary>
        [FileName("All", "*.tx"), VisibleIf("UseAutomaticTemplateSelectionByElement")]
        public string MissingProjectileTemplate { set { missingProjectileTemplate = value; } }
        /// <summary>
        /// Its inverse, DoNotUseRandomProjectile, decides whether ProjectileTemplate or
        /// RandomProjectileTemplates is shown, so the editor offers only one of the two.
        /// </summary>
        public bool UseRandomProjectile { set { useRandomProjectile = value; } } //Used for DoNotUseRandomProjectile
        /// <summary>
        /// Read only through its name by the VisibleIf attribute on ProjectileTemplate; keep the
        /// name in step with that string.
        /// </summary>
        private bool DoNotUseRandomProjectile { get { return (!useRandomProjectile); } }
        [FileName("All", "*.tx"), VisibleIf("DoNotUseRandomProjectile")]
        public string ProjectileTemplate { set { projectileTemplate = value; } } //Visible only if DoNotUseRandomProjectile

        /// <summary>
        /// Must be assigned, even if empty, whenever automatic selection by element runs, because
        /// UpdateUsedProjectileTemplate reads its Count without a null check.
        /// </summary>
        [FileName("All", "*.tx"), VisibleIf("UseRandomProjectile")]
        public List<string> RandomProjectileTemplates { set { randomProjectileTemplates = value; } } //Visible only if UseRandomProjectile
        /// <summary>
        /// When true, OnStart and every "Element" property change rebuild UsedProjectileTemplate
        /// and UsedRandomProjectileTemplates.
        /// </summary>
        public bool UseAutomaticTemplateSelectionByElement { set { useAutomaticTemplateSelectionByElement = value; } }
        /// <summary>
        /// When true, "Awakened" is appended to the element name before the slash, e.g. element
        /// "Default" and template "Bolt" give "DefaultAwakened/Bolt" instead of "Default/Bolt".
        /// </summary>
        public bool UseAutomaticAwakenedTemplateSelection { set { useAutomaticAwakenedTemplateSelection = value; } }
        private string missingProjectileTemplate; //Private field mapped to MissingProjectileTemplate

        bool useRandomProjectile; //Private field mapped to UseRandomProjectile
        string projectileTemplate; //Private field mapped to ProjectileTemplate

        /// <summary>
        /// Computed at run time, so it is kept out of templates and hidden in the editor.
        /// PrePoolDynamic links it by name to the three pooling properties, which must keep those
        /// names.
        /// </summary>
        [TemplateIgnore(true), Browsable(false)]
        [PrePoolDynamic("NumberOfInstancesToPool", "MaxNumberOfInstancesToPool", "EnforceMaxNumberOfInstances", true)]
        public string UsedProjectileTemplate
        {
            // Written only by UpdateUsedProjectileTemplate and by the fast access setter.
            private set { usedProjectileTemplate = value; }
            get { return usedProjectileTemplate; }
        }

        List<string> randomProjectileTemplates; //Private field mapped to RandomProjectileTemplates
        
        bool useAutomaticTemplateSelectionByElement; //Private field mapped to UseAutomaticTemplateSelectionByElement
        bool useAutomaticAwakenedTemplateSelection; //Private field mapped to UseAutomaticAwakenedTemplateSelection
        string usedProjectileTemplate; //Private field mapped to UsedProjectileTemplate

        /// <summary>
        /// Holds one resolved path per RandomProjectileTemplates entry, in the same order. It is
        /// reset to an empty list when there are no random templates.
        /// </summary>
        [TemplateIgnore(true), Browsable(false)]
        [PrePoolDynamic("NumberOfInstancesToPool", "MaxNumberOfInstancesToPool", "EnforceMaxNumberOfInstances", true)]
        public List<string> UsedRandomProjectileTemplates
        {
            private set { usedRandomProjectileTemplates = value; }
            get { return usedRandomProjectileTemplates; }
        }

        List<string> usedRandomProjectileTemplates; //Private field mapped to UsedRandomProjectileTemplates

        /// <summary>
        /// These three pooling settings are looked up by name from the PrePoolDynamic attributes on
        /// the two Used* properties.
        /// </summary>
        public int NumberOfInstancesToPool { set { numberOfInstancesToPool = value; } }
        int numberOfInstancesToPool;

        public int MaxNumberOfInstancesToPool { set { maxNumberOfInstancesToPool = value; } }
        int maxNumberOfInstancesToPool;

        public bool EnforceMaxNumberOfInstances { set { enforceMaxNumberOfInstances = value; } }
        bool enforceMaxNumberOfInstances;

        public SkillComponent.SkillTargetFilter TargetFilter { set { targetFilters.TargetFilter = value; } }
        public CharacterType TargetCharacterType { set { targetFilters.CharacterTypes = value; } }
        public bool TargetDestructibles { set { targetFilters.TargetDestructibles = value; } }
        /// <summary>
        /// Filter set used by the overlap search in HitTarget and by NeedToCheckHitObstacle. It is
        /// not serialized into templates.
        /// </summary>
        [TemplateIgnore(true), Browsable(false)]
        SkillComponent.TargetFilters targetFilters = new SkillComponent.TargetFilters();
        //Properties.

        public float ProjectileRange { set { projectileRange = value; } }
        /// <summary>
        /// Distance along the launch direction, used by BroadcastLaunchProjectileInDirection. The
        /// direction is not renormalized there. For example, unit direction (0,0,1), range 10 and
        /// source (2,0,3) give target (2,0,13), but a direction of length 2 doubles the reach.
        /// </summary>
        float projectileRange;

        public float SpawnFromPositionHeight { set { spawnFromPositionHeight = value; } }
        float spawnFromPositionHeight;
        public Time HomingProjectileLifetimeDuration { set { homingProjectileLifetimeDuration = value; } }
        Time homingProjectileLifetimeDuration;
        public Time ConstantDuration { set { } }
        /// <summary>Supported things to spawn projectiles from.</summary>
        private Dictionary<string, string> ProjectileSpawnPosition_Values
        {
            get
            {
                // Keys are the labels offered in the editor and values are what
                // ProjectileSpawnPosition stores. For example, choosing "Left Hand Companion"
                // stores "LeftHand". A new dictionary is built on every read.
                Dictionary<string, string> valuesDict = new Dictionary<string, string>()
                {
                    { "SourcePosition", "SourcePosition" },
                    { "Hips Companion", "Hips" },
                    { "Spine 3 Companion", "Spine3" },
                    { "Left Hand Companion", "LeftHand" },
                    { "Right Hand Companion", "RightHand" },
                    { "Feet Center Companion", "FeetCenter" },
                    { "Head Companion", "Head" },
                };

                //Add the custom spawn positions.
                if (customProjectileSpawnPositions != null)
                {
                    // Custom names map to themselves. The indexer overwrites a built-in entry with
                    // the same name and accepts duplicates in the list, where Add would throw.
                    customProjectileSpawnPositions.ForEach(x => valuesDict[x] = x);
                }

                return valuesDict;
            }
        }

        /// <summary>
        /// Each entry becomes a spawn choice and is later looked up on the parent as a companion
        /// object name.
        /// </summary>
        public List<string> CustomProjectileSpawnPositions { set { customProjectileSpawnPositions = value; } }
        List<string> customProjectileSpawnPositions; //Private field mapped to CustomProjectileSpawnPositions

        /// <summary>
        /// The Choice attribute refers to ProjectileSpawnPosition_Values by name. "SourcePosition"
        /// means the parent object itself; any other value is resolved as a companion object.
        /// </summary>
        [Choice("ProjectileSpawnPosition_Values")]
        public string ProjectileSpawnPosition
        {
            set { projectileSpawnPosition = value; }
        }
        string projectileSpawnPosition;

        /// <summary>
        /// Resolved only in OnStart, so a spawn position changed later has no effect until the
        /// component starts again. While it is null, every launch broadcast is dropped.
        /// </summary>
        GameObject projectileSpawnPositionObject;
        //Events.
        [Scriptable]
        public event EventHandler<SkillProjectileHitTargetEventArgs> OnHitTarget
        {
            add { onHitTarget += value; }
            remove { onHitTarget -= value; }
        }
        /// <summary>
        /// The event fields in this region are raised only from the Broadcast methods, after the
        /// projectile id is found in spawnedProjectiles with a SkillProjectileComponent. An unknown
        /// id raises nothing.
        /// </summary>
        EventHandler<SkillProjectileHitTargetEventArgs> onHitTarget;

        [Scriptable]
        public event EventHandler<SkillProjectileEventArgs> OnReachRangeLimit
        {
            add { onReachRangeLimit += value; }
            remove { onReachRangeLimit -= value; }
        }
        EventHandler<SkillProjectileEventArgs> onReachRangeLimit;

        [Scriptable]
        public event EventHandler<SkillProjectileEventArgs> OnHitAllTargets
        {
            add { onHitAllTargets += value; }
            remove { onHitAllTargets -= value; }
        }
        EventHandler<SkillProjectileEventArgs> onHitAllTargets;

        [Scriptable]
        public event EventHandler<SkillProjectileObstacleEventArgs> OnHitObstacle
        {
            add { onHitObstacle += value; }
            remove { onHitObstacle -= value; }
        }
        EventHandler<SkillProjectileObstacleEventArgs> onHitObstacle;

        [Scriptable]
        public event EventHandler<SkillProjectileEventArgs> OnReachTargetPosition
        {
            add { onReachTargetPosition += value; }
            remove { onReachTargetPosition -= value; }
        }
        EventHandler<SkillProjectileEventArgs> onReachTargetPosition;

        [Scriptable]
        public event EventHandler<SkillProjectileEventArgs> OnReachAllTargetPositions
        {
            add { onReachAllTargetPositions += value; }
            remove { onReachAllTargetPositions -= value; }
        }
        EventHandler<SkillProjectileEventArgs> onReachAllTargetPositions;

        [Scriptable]
        public event EventHandler<SkillProjectileEventArgs> OnProjectileAdded
        {
            add { onProjectileAdded += value; }
            remove { onProjectileAdded -= value; }
        }
        EventHandler<SkillProjectileEventArgs> onProjectileAdded;

        //Projectile pool.
        /// <summary> Dictionary with all spawned projectiles.</summary>
        Dictionary<int, GameObject> spawnedProjectiles = new Dictionary<int, GameObject>();

        /// <summary>Synchronized projectile id counter.</summary>
        int nextNetworkId;
        /// <summary>Projectile id counter.</summary>
        int nextLocalId;
        #endregion
        #region Functions
        /// <summary>
        /// Executed when this script is added.
        /// </summary>
        public override void OnStart()
        {
            //Call base script on start.
            base.OnStart();

            //Check if needs to use the automatic template selection.
            if (useAutomaticTemplateSelectionByElement == true)
            {
                //Update the template.
                UpdateUsedProjectileTemplate();
            }

            //Projectile spawn position.
            //Check if there is no custom spawn position.
            if (string.IsNullOrEmpty(projectileSpawnPosition) == true)
            {
                //Set to default value, the scene-graph origin.
                projectileSpawnPosition = "SourcePosition";
            }

            //Check the spawn object.
            FindProjectileSpawnPositionObject();
        }

        /// <summary>
        /// Executed when this script is going to be destoyed.
        /// </summary>
        public override void OnStop()
        {
            //Call base script on stop.
            base.OnStop();

            //Clear the projectile list.
            spawnedProjectiles.Clear();
        }

        /// <summary>
        /// Launch a projectile on a targeted object.
        /// </summary>
        /// <param name="affectedObject">Object targeted by the skill.</param>
        /// <param name="sourcePosition">Custom source position, null if you want to use the skill position.</param>
        [Scriptable]
        public void LaunchComplexProjectileOnObject(GameObject affectedObject, Vector3? sourcePosition = default(Vector3?))
        {
            //Check the affected object is valid.
            if (affectedObject == null)
            {
                // A null target launches nothing and leaves the projectile ids untouched.
                return;
            }

            //Declare and initialize the direction.
            Vector3 direction = Vector3.Zero;

            //Check there is a custom source position.
            if (sourcePosition.HasValue == true)
            {
                //Create the direction with the custom source position.
                direction = affectedObject.WorldPosition - sourcePosition.Value;
            }
            else
            {
                //Create the direction with this characters's position.
                direction = affectedObject.WorldPosition - SkillOwner.WorldPosition;
            }

            //Remove the Y component.
            direction.Y = 0f;

            //Launch the complex projectile targeting a direction.
            LaunchComplexProjectileInDirection(Vector3.Normalize(direction), sourcePosition);
        }

        /// <summary>
        /// Launch a projectile on a targeted object.
        /// </summary>
        /// <param name="affectedObject">Object targeted by the skill.</param>
        /// <param name="sourcePosition">Custom source position, null if you want to use the skill position.</param>
        /// <param name="projectileId">Projectile id.</param>
        [Remote(RemoteAttribute.Permission.originator, RemoteAttribute.Permission.everyone, true, false)]
        public void BroadcastLaunchProjectileOnObject(GameObject affectedObject, Vector3? sourcePosition = default(Vector3?), int projectileId = -1)
        {
            //Call the launch on complex projectile.
            LaunchComplexProjectileOnObject(affectedObject, sourcePosition);
        }

        /// <summary>
        /// Launch a projectile with a selected direction.
        /// </summary>
        /// <param name="direction">Direction that the projectile is going to follow.</param>
        /// <param name="sourcePosition">Custom source position, null if you want to use the skill position.</param>
        [Scriptable]
        public void LaunchComplexProjectileInDirection(Vector3 direction, Vector3? sourcePosition = default(Vector3?))
        {
            //Update the synchronized id.
            if (NextNetworkId == -1)
            {
                //Reset the synchronized id to the default count.
                NextNetworkId = NextLocalId;
            }

            //Update the projectile id.
            NextLocalId = NextNetworkId;

            //Send the request to all clients.
            BroadcastLaunchProjectileInDirection(direction, sourcePosition, NextNetworkId);
        }

        /// <summary>
        /// Launch a projectile with a selected direction.
        /// </summary>
        /// <param name="direction">Direction that the projectile is going to follow.</param>
        /// <param name="sourcePosition">Custom source position, null if you want to use the skill position.</param>
        /// <param name="projectileId">Projectile identifier.</param>
        [Remote(RemoteAttribute.Permission.originator, RemoteAttribute.Permission.everyone, true, false)]
        public void BroadcastLaunchProjectileInDirection(Vector3 direction, Vector3? sourcePosition = default(Vector3?), int projectileId = -1)
        {
            //Check the object where the projectile is going to be spawned.
            if (projectileSpawnPositionObject == null)
            {
                // Each client that receives the broadcast runs this check on its own. A client
                // without a resolved spawn object skips the projectile while other clients still
                // spawn it.
                return;
            }

            //Declare and initialize the source position.
            Vector3 projectileSourcePosition = (sourcePosition.HasValue == true ? sourcePosition.Value : projectileSpawnPositionObject.WorldPosition);

            //Create the target position.
            Vector3 targetPosition = projectileSourcePosition + (direction * projectileRange);

            //Launch the projectile with the target position calculation.
            LaunchProjectile(targetPosition, projectileSourcePosition, projectileId);
        }

        /// <summary>
        /// Launch a projectile targeting a specific position.
        /// </summary>
        /// <param name="position">Target position.</param>
        /// <param name="sourcePosition">Source position of the projectile.</param>
        [Scriptable]
        public void LaunchComplexProjectileToPosition(Vector3 position, Vector3? sourcePosition = default(Vector3?))
        {
            //Update the synchronized id.
            if (NextNetworkId == -1)
            {
                //Reset the synchronized id to the default count.
                NextNetworkId = NextLocalId;
            }

            //Update the projectile id.
            NextLocalId = NextNetworkId;

            //Send the request to all clients.
            BroadcastLaunchProjectileToPosition(position, sourcePosition, NextNetworkId);
        }

        /// <summary>
        /// Launch a projectile targeting a specific position.
        /// </summary>
        /// <param name="position">Target position.</param>
        /// <param name="sourcePosition">Source position of the projectile.</param>
        /// <param name="projectileId">Projectile identifier.</param>
        [Remote(RemoteAttribute.Permission.originator, RemoteAttribute.Permission.everyone, true, false)]
        public void BroadcastLaunchProjectileToPosition(Vector3 position, Vector3? sourcePosition = default(Vector3?), int projectileId = -1)
        {
            //Check the object where the projectile is going to be spawned.
            if (projectileSpawnPositionObject == null)
            {
                // Same rule as the direction launch: without a spawn object, this client drops the
                // launch.
                return;
            }

            //Declare and initialize the source position.
            Vector3 projectileSourcePosition = (sourcePosition.HasValue == true ? sourcePosition.Value : projectileSpawnPositionObject.WorldPosition);

            //Launch the projectile with the target position calculation.
            LaunchProjectile(position, projectileSourcePosition, projectileId);
        }

        /// <summary>
        /// Adds targets to a projectile.
        /// </summary>
        /// <param name="projectileId">Projectile identifier.</param>
        /// <param name="targets">New projectile targets.</param>
        [Remote(RemoteAttribute.Permission.originator, RemoteAttribute.Permission.everyone, true, false)]
        public void BroadcastAddTargetsToProjectile(int projectileId, List<GameObject> targets)
        {
            //Check if the projectile is not in the list.
            if (spawnedProjectiles.ContainsKey(projectileId) == false)
            {
                // Targets sent for an id unknown on this client are ignored, e.g. after
                // BroadcastProjectileDestroyed has removed it.
                return;
            }

            //Get the projectile.
            GameObject projectile = spawnedProjectiles[projectileId];

            //Check the projectile.
            if (projectile == null)
            {
                return;
            }

            //Check the projectile skill component.
            if (projectile.GetComponent<SkillProjectileComponent>() == null)
            {
                // The projectile must carry a SkillProjectileComponent, because its Targets list
                // receives the new entries.
                return;
            }

            //Get the skill projectile component.
            SkillProjectileComponent skill = projectile.GetComponent<SkillProjectileComponent>();

            //Check if any target is not valid.
            for (int i = 0; i < targets.Count; ++i)
            {
                //Check the new target.
                if (targets[i] == null)
                {
                    // A null entry ends the whole call. Entries before it stay added, and
                    // UpdateSkillAnimation is not called.
                    return;
                }

                //Check the target position.
                if (targets[i].GetComponent<SkillProjectileTargetPosition>() == null)
                {
                    // The same applies to an entry without a SkillProjectileTargetPosition:
                    // earlier entries remain in Targets.
                    return;
                }

                //Add the target position to the target list.
                skill.Targets.Add(targets[i].GetComponent<SkillProjectileTargetPosition>());
            }

            //Update the animation target.
            //Check the animation target list has a valid amount of targets.
            if (skill.Targets.Count >= skill.CurrentAnimationTarget)
            {
                //Update the target for the skill animation, it'll check if it's a wait animation or an animation to a target position.
                //This method it's called here because the gravity charge animations are set to wait forever until RelaunchAnimation() is called.
                skill.UpdateSkillAnimation();
            }
        }

        /// <summary>
        /// Removes a projectile.
        /// </summary>
        /// <param name="projectile">Target projectile to be removed.</param>
        [Scriptable]
        public void RemoveProjectile(GameObject projectile)
        {
            //Check the projectile.
            if (projectile == null)
            {
                return;
            }
        }

        /// <summary>
        /// Projectile has hit a target.
        /// </summary>
        /// <param name="projectile">Projectile that hit, it used for the target search.</param>
        /// <param name="hitObject">Object where the projectile hit.</param>
        /// <param name="hitPosition">Position where the projectile hit.</param>
        /// <param name="hitNormal">Normal of the collision.</param>
        public void HitTarget(SkillProjectileComponent projectile, GameObject hitObject, Vector3 hitPosition, Vector3 hitNormal)
        {
            //Check the projectile.
            if (projectile == null)
            {
                return;
            }

            //Check the object that the projectile hit it's the same that the targeted one, so broadcast the action directly.
            if (projectile.TargetGameObject == hitObject)
            {
                //Broadcast the projectile hit on target.
                BroadcastHitTarget(projectile.ProjectileId, hitObject, hitPosition, hitNormal);
                
                // A hit on the intended target skips the overlap search and is reported as it is.
                return;
            }

            //Find targets around that position, the default targets setup is a setup of: project, max 1 target, range 3, destructibles and living entities.
            List<GameObject> targets = new List<GameObject>();

            //Trigger on hit but with only a target.
            targets.AddRange(World.Root.GetComponentsInChildren<IDamageable>().Select(d => d.GameObject).Where(obj => (obj.WorldPosition - hitPosition).LengthSq <= 3f * 3f && targetFilters.isValidTarget(obj, SkillOwner)));
            
            //Check the target list is empty.
            if (targets.Count == 0)
            {
                //Broadcast the projectile hit on target.
                BroadcastHitTarget(projectile.ProjectileId, hitObject, hitPosition, hitNormal);
            }
            else
            {
                Quaternion rotation = SkillOwner.WorldRotation;
                Vector3 direction = new Vector3(rotation.X, rotation.Y, rotation.Z).Normalized;

                // All targets within radius 3 that pass targetFilters are ordered by squared
                // distance to the caster, nearest first. Squaring keeps the order of the
                // distances, e.g. 2 and 3 become 4 and 9.
                targets.Sort((lhs, rhs) => (lhs.WorldPosition - SkillOwner.WorldPosition).LengthSq.CompareTo((rhs.WorldPosition - SkillOwner.WorldPosition).LengthSq));

                // Only the nearest target is reported, in place of the object actually hit. Its
                // hit position is its own position moved back along direction, with -direction as
                // the normal.
                BroadcastHitTarget(projectile.ProjectileId, targets[0], targets[0].WorldPosition - direction, -direction);
                return;
            }
        }

        /// <summary>
        /// Projectile has hit a target.
        /// </summary>
        /// <param name="projectileId">Projectile id.</param>
        /// <param name="hitObject">Object where the projectile hit.</param>
        /// <param name="hitPosition">Position where the projectile hit.</param>
        /// <param name="hitNormal">Normal of the collision.</param>
        [Remote(RemoteAttribute.Permission.originator, RemoteAttribute.Permission.everyone, true, false)]
        public void BroadcastHitTarget(int projectileId, GameObject hitObject, Vector3 hitPosition, Vector3 hitNormal)
        {
            //Check if the projectile is not in the list.
            if (spawnedProjectiles.ContainsKey(projectileId) == false)
            {
                // Reports for ids unknown on this client are dropped, e.g. a hit that arrives
                // after the projectile was removed.
                return;
            }

            //Get the projectile.
            GameObject projectile = spawnedProjectiles[projectileId];

            //Check the projectile.
            if (projectile == null)
            {
                return;
            }

            //Get the skill projectile component.
            SkillProjectileComponent skill = projectile.GetComponent<SkillProjectileComponent>();

            //Check the projectile skill component.
            if (skill == null)
            {
                // A registered object without a SkillProjectileComponent raises no event either.
                return;
            }

            //Invoke the event.
            onHitTarget?.Invoke(this, new SkillProjectileHitTargetEventArgs()
            {
                SkillComponent = this,
                Projectile = projectile,
                HitObject = hitObject,
                HitPosition = hitPosition,
                HitNormal = hitNormal
            });
        }

        /// <summary>
        /// Projectile has reach his range limit.
        /// </summary>
        /// <param name="projectile">Projectile that has reach the limit.</param>
        public void ReachRangeLimit(SkillProjectileComponent projectile)
        {
            //Check the projectile.
            if (projectile == null)
            {
                return;
            }

            //Broadcast the projectile reach limit.
            BroadcastReachRangeLimit(projectile.ProjectileId);
        }

        /// <summary>
        /// Projectile has reach his range limit.
        /// </summary>
        /// <param name="projectileId">Projectile id.</param>
        [Remote(RemoteAttribute.Permission.originator, RemoteAttribute.Permission.everyone, true, false)]
        public void BroadcastReachRangeLimit(int projectileId)
        {
            //Check if the projectile is not in the list.
            if (spawnedProjectiles.ContainsKey(projectileId) == false)
            {
                // The same three checks guard every Broadcast event below: an unknown id, a null
                // object or a missing SkillProjectileComponent means no event.
                return;
            }

            //Get the projectile.
            GameObject projectile = spawnedProjectiles[projectileId];

            //Check the projectile.
            if (projectile == null)
            {
                return;
            }

            //Get the skill projectile component.
            SkillProjectileComponent skill = projectile.GetComponent<SkillProjectileComponent>();

            //Check the projectile skill component.
            if (skill == null)
            {
                return;
            }

            //Invoke the event.
            onReachRangeLimit?.Invoke(this, new SkillProjectileEventArgs()
            {
                SkillComponent = this,
                Projectile = projectile
            });
        }

        /// <summary>
        /// Projectile has reach all his targets.
        /// </summary>
        /// <param name="projectile">Projectile that hit all the targets.</param>
        public void HitAllTargets(SkillProjectileComponent projectile)
        {
            //Check the projectile.
            if (projectile == null)
            {
                return;
            }

            //Broadcast the projectile hit all targets.
            BroadcastHitAllTargets(projectile.ProjectileId);
        }

        /// <summary>
        /// Projectile has reach all his targets.
        /// </summary>
        /// <param name="projectileId">Projectile id.</param>
        [Remote(RemoteAttribute.Permission.originator, RemoteAttribute.Permission.everyone, true, false)]
        public void BroadcastHitAllTargets(int projectileId)
        {
            //Check if the projectile is not in the list.
            if (spawnedProjectiles.ContainsKey(projectileId) == false)
            {
                return;
            }

            //Get the projectile.
            GameObject projectile = spawnedProjectiles[projectileId];

            //Check the projectile.
            if (projectile == null)
            {
                return;
            }

            //Get the skill projectile component.
            SkillProjectileComponent skill = projectile.GetComponent<SkillProjectileComponent>();

            //Check the projectile skill component.
            if (skill == null)
            {
                return;
            }

            //Invoke the event.
            onHitAllTargets?.Invoke(this, new SkillProjectileEventArgs()
            {
                SkillComponent = this,
                Projectile = projectile
            });
        }

        /// <summary>
        /// Projectile hits an obstacle.
        /// </summary>
        /// <param name="projectile">Projectile that hit the obstacle.</param>
        /// <param name="obstacle">Object that was hitten.</param>
        /// <param name="hitPosition">Position where the projectile hit.</param>
        /// <param name="hitNormal">Normal of the collision.</param>
        public void HitObstacle(SkillProjectileComponent projectile, GameObject obstacle, Vector3 hitPosition, Vector3 hitNormal)
        {
            //Check the projectile.
            if (projectile == null)
            {
                return;
            }

            //Broadcast the projectile hit the obstacle.
            BroadcastHitObstacle(projectile.ProjectileId, obstacle, hitPosition, hitNormal);
        }

        /// <summary>
        /// Projectile hits an obstacle.
        /// </summary>
        /// <param name="projectileId">Projectile id.</param>
        /// <param name="obstacle">Object that was hitten.</param>
        /// <param name="hitPosition">Position where the projectile hit.</param>
        /// <param name="hitNormal">Normal of the collision.</param>
        [Remote(RemoteAttribute.Permission.originator, RemoteAttribute.Permission.everyone, true, false)]
        public void BroadcastHitObstacle(int projectileId, GameObject obstacle, Vector3 hitPosition, Vector3 hitNormal)
        {
            //Check if the projectile is not in the list.
            if (spawnedProjectiles.ContainsKey(projectileId) == false)
            {
                return;
            }

            //Get the projectile.
            GameObject projectile = spawnedProjectiles[projectileId];

            //Check the projectile.
            if (projectile == null)
            {
                return;
            }

            //Get the skill projectile component.
            SkillProjectileComponent skill = projectile.GetComponent<SkillProjectileComponent>();

            //Check the projectile skill component.
            if (skill == null)
            {
                return;
            }

            //Invoke the event.
            onHitObstacle?.Invoke(this, new SkillProjectileObstacleEventArgs()
            {
                SkillComponent = this,
                Projectile = projectile,
                Obstacle = obstacle,
                HitPosition = hitPosition,
                HitNormal = hitNormal
            });
        }

        /// <summary>
        /// Projectile has reach a target position.
        /// </summary>
        /// <param name="projectile">Projectile that has reached a target position.</param>
        public void ReachTargetPosition(SkillProjectileComponent projectile)
        {
            //Check the projectile.
            if (projectile == null)
            {
                return;
            }

            //Broadcast the projectile has reached a target position.
            BroadcastReachTargetPosition(projectile.ProjectileId);
        }

        /// <summary>
        /// Projectile has reach a target position.
        /// </summary>
        /// <param name="projectileId">Projectile id.</param>
        [Remote(RemoteAttribute.Permission.originator, RemoteAttribute.Permission.everyone, true, false)]
        public void BroadcastReachTargetPosition(int projectileId)
        {
            //Check if the projectile is not in the list.
            if (spawnedProjectiles.ContainsKey(projectileId) == false)
            {
                return;
            }

            //Get the projectile.
            GameObject projectile = spawnedProjectiles[projectileId];

            //Check the projectile.
            if (projectile == null)
            {
                return;
            }

            //Get the skill projectile component.
            SkillProjectileComponent skill = projectile.GetComponent<SkillProjectileComponent>();

            //Check the projectile skill component.
            if (skill == null)
            {
                return;
            }

            //Invoke the event.
            onReachTargetPosition?.Invoke(this, new SkillProjectileEventArgs()
            {
                SkillComponent = this,
                Projectile = projectile
            });
        }

        /// <summary>
        /// Projectile has reach all target positions.
        /// </summary>
        /// <param name="projectile">Projectile that has reached a target positions.</param>
        public void ReachAllTargetPositions(SkillProjectileComponent projectile)
        {
            //Check the projectile.
            if (projectile == null)
            {
                return;
            }

            //Broadcast the projectile has reached all target positions.
            BroadcastReachAllTargetPositions(projectile.ProjectileId);
        }

        /// <summary>
        /// Projectile has reach all target positions.
        /// </summary>
        /// <param name="projectileId">Projectile id.</param>
        [Remote(RemoteAttribute.Permission.originator, RemoteAttribute.Permission.everyone, true, false)]
        public void BroadcastReachAllTargetPositions(int projectileId)
        {
            //Check if the projectile is not in the list.
            if (spawnedProjectiles.ContainsKey(projectileId) == false)
            {
                return;
            }

            //Get the projectile.
            GameObject projectile = spawnedProjectiles[projectileId];

            //Check the projectile.
            if (projectile == null)
            {
                return;
            }

            //Get the skill projectile component.
            SkillProjectileComponent skill = projectile.GetComponent<SkillProjectileComponent>();

            //Check the projectile skill component.
            if (skill == null)
            {
                return;
            }

            //Invoke the event.
            onReachAllTargetPositions?.Invoke(this, new SkillProjectileEventArgs()
            {
                SkillComponent = this,
                Projectile = projectile
            });
        }

        /// <summary>
        /// Projectile has been destroyed.
        /// </summary>
        /// <param name="projectile">Projectile that has been destroyed.</param>
        public void ProjectileDestroyed(SkillProjectileComponent projectile)
        {
            //Check the projectile.
            if (projectile == null)
            {
                return;
            }

            //Broadcast the projectile id destroyed.
            BroadcastProjectileDestroyed(projectile.ProjectileId);
        }

        /// <summary>
        /// Projectile has been destroyed.
        /// </summary>
        /// <param name="projectileId">Projectile id.</param>
        [Remote(RemoteAttribute.Permission.originator, RemoteAttribute.Permission.everyone, true, false)]
        public void BroadcastProjectileDestroyed(int projectileId)
        {
            //Check if the projectile is not in the list.
            if (spawnedProjectiles.ContainsKey(projectileId) == false)
            {
                // A repeated destroy for the same id finds nothing and does nothing.
                return;
            }

            //Remove the targeted projectile.
            spawnedProjectiles.Remove(projectileId);
        }

        /// <summary>
        /// Update the used projectile templates.
        /// </summary>
        private void UpdateUsedProjectileTemplate()
        {
            //Check if the prefabs are not pooled.
            if (World.IsRunning == false)
            {
                // Outside a running world, the Used* template values are left as they are.
                return;
            }

            //Check if no parent.
            if (SkillOwner == null)
            {
                return;
            }

            //Check if no parent's character component.
            if (Character == null)
            {
                // Without a character, no element can be read, so the previous values stay. Past
                // this check, the path is composed as element + "/" + ProjectileTemplate, e.g.
                // "Default/Projectiles/Bolt". The search filter "Bolt" is the text after the last
                // slash, or the whole name if there is no slash. ProjectileTemplate must be set,
                // since Substring is taken on it directly. The first non-empty name from
                // TemplatesSystem.GetAll that contains the filter replaces the composed path; the
                // composed path is kept only when nothing matches. Random entries take their
                // element only from the modifiers, starting from "Default".
                return;
            }

            //Get the string element.
            string strElement = "Default";

            //Check if the character component has any attribute component.
            if (Character.Element != Element.NotSet)
            {
                //Update the current string element.
                strElement = Character.Element.ToString();
            }

            //Update the string element from the components with the element modifiers.
            strElement = CombatSkillsHelper.GetElementFromModifiers(SkillOwner, strElement, new List<Type>() { typeof(SkillsElementModifierComponent) });

            //Check the awakened boolean.
            if (useAutomaticAwakenedTemplateSelection == false)
            {
                //Concatenate the string.
                strElement += "/" + projectileTemplate;
            }
            else
            {
                //Concatenate the string.
                strElement += "Awakened/" + projectileTemplate;
            }

            //Create the search template filter.
            string templateStrFilter = projectileTemplate.Substring(projectileTemplate.LastIndexOf('/') + 1);

            //Get any prespawned prefab.
            List<string> listPrefabs = TemplateManager.Default.Templates.Select(t => t.Name.Name).Where(name => name != null && name.Contains(templateStrFilter)).ToList();

            //Loop through each prefab.
            for (int i = 0; i < listPrefabs.Count; i++)
            {
                //Get the prefab item.
                string item = listPrefabs[i];

                //Check the prefab item.
                if (item == null)
                {
                    //Continue to the next item.
                    continue;
                }
                
                //Check if the item matches with the template.
                if (item.Contains(templateStrFilter) == true && item.Length > 0)
                {
                    //Stop searching and set the string.
                    strElement = item;

                    //Finish the loop.
                    break;
                }
            }

            //Update the projectile template.
            UsedProjectileTemplate = strElement;

            //Check if there are random projectile templates.
            if (randomProjectileTemplates.Count != 0)
            {
                //Declare and initialize the used random templates.
                List<string> usedRandomProjectileTemplates = new List<string>();

                //Loop through the random projectiles.
                for (int templateIdx = 0; templateIdx < randomProjectileTemplates.Count; ++templateIdx)
                {
                    //Update the strings with the element modifiers.
                    strElement = CombatSkillsHelper.GetElementFromModifiers(SkillOwner, "Default", new List<Type>() { typeof(SkillsElementModifierComponent) });

                    //Check the awakened boolean.
                    if (useAutomaticAwakenedTemplateSelection == false)
                    {
                        //Concatenate the string.
                        strElement += "/" + randomProjectileTemplates[templateIdx];
                    }
                    else
                    {
                        //Concatenate the string.
                        strElement += "Awakened/" + randomProjectileTemplates[templateIdx];
                    }

                    //Create the search template filter.
                    templateStrFilter = randomProjectileTemplates[templateIdx].Substring(randomProjectileTemplates[templateIdx].LastIndexOf('/') + 1);

                    //Get any prespawned prefab for this template.
                    listPrefabs = TemplateManager.Default.Templates.Select(t => t.Name.Name).Where(name => name != null && name.Contains(templateStrFilter)).ToList();

                    //Loop through each prefab.
                    for (int i = 0; i < listPrefabs.Count; i++)
                    {
                        //Get the prefab item.
                        string item = listPrefabs[i];

                        //Check the prefab item.
                        if (item == null)
                        {
                            //Continue to the next item.
                            continue;
                        }

                        //Check if the item matches with the template.
                        if (item.Contains(templateStrFilter) == true && item.Length > 0)
                        {
                            //Stop searching and set the string.
                            strElement = item;

                            //Finish the loop.
                            break;
                        }
                    }

                    //Add the element to the used random templates.
                    usedRandomProjectileTemplates.Add(strElement);
                }

                //Update the used random projectile templates.
                UsedRandomProjectileTemplates = usedRandomProjectileTemplates;
            }
            else
            {
                //Clear the random templates.
                UsedRandomProjectileTemplates = new List<string>();
            }

            //Check if the pre-pool dependency failed.
            if (PostReflectionFailed == true)
            {
                //Update the template.
                UpdateUsedProjectileTemplate();
            }
        }

        /// <summary>
        /// Find the object that is going to be used like the "starting projectile position".
        /// </summary>
        private void FindProjectileSpawnPositionObject()
        {
            //Check if there is no parent object.
            if (SkillOwner == null)
            {
                // Without a parent, the spawn object stays null and every launch broadcast is
                // dropped.
                return;
            }

            //Check the skill position.
            if (projectileSpawnPosition == "SourcePosition")
            {
                //Set the projectile spawn position, the skill transform position.
                projectileSpawnPositionObject = SkillOwner;
            }
            else
            {
                //Set the projectile spawn position, the selected companion object.
                projectileSpawnPositionObject = SkillOwner.Find(projectileSpawnPosition);
            }
        }

        /// <summary>
        /// Spawns a projectile of the used template (one of the used random ones when random
        /// projectiles are used; the missing-projectile template when the template is not found) at
        /// the source position, keeps it under the id (the next id follows it), launches it at the
        /// target position and tells it was added.
        /// </summary>
        private void LaunchProjectile(Vector3 targetPosition, Vector3 sourcePosition, int projectileId)
        {
            List<string> randomTemplates = useAutomaticTemplateSelectionByElement ? usedRandomProjectileTemplates : randomProjectileTemplates;
            string template = useAutomaticTemplateSelectionByElement ? usedProjectileTemplate : projectileTemplate;
            if (useRandomProjectile && randomTemplates != null && randomTemplates.Count > 0)
                template = randomTemplates[new Random().Next(randomTemplates.Count)];

            GameObject projectile = GameObject.Spawn(template, World.Root) ?? GameObject.Spawn(missingProjectileTemplate, World.Root);
            if (projectile == null)
            {
                Log.Error("Projectile template not found: " + template);
                return;
            }
            projectile.WorldPosition = sourcePosition;

            spawnedProjectiles[projectileId] = projectile;
            NextNetworkId = projectileId + 1;

            SkillProjectileComponent skill = projectile.GetComponent<SkillProjectileComponent>();
            if (skill != null)
            {
                skill.ProjectileId = projectileId;
                skill.LaunchProjectileAtPosition(this, targetPosition, projectileRange, homingProjectileLifetimeDuration, t => targetFilters.isValidTarget(t.GameObject, SkillOwner), sourcePosition);
            }

            InvokeOnProjectileAdded(projectile);
        }

        /// <summary>
        /// Invoke the on projectile added event.
        /// </summary>
        /// <param name="projectile">New projectile.</param>
        private void InvokeOnProjectileAdded(GameObject projectile)
        {
            //Invoke the event.
            onProjectileAdded?.Invoke(this, new SkillProjectileEventArgs()
            {
                SkillComponent = this,
                Projectile = projectile
            });
        }
        #endregion

        #region CharacterPropertiesListener
        /// <summary>
        /// An "Element" change rebuilds only when automatic selection by element is on, and it does
        /// so even while the component is disabled. Any other property change rebuilds while the
        /// component is enabled if the parent has a SkillsElementModifierComponent, whatever
        /// UseAutomaticTemplateSelectionByElement says.
        /// </summary>
        private void CharacterPropertyChanged(Component sender, string propertyName)
        {
            //Check if the element was changed.
            if (propertyName == "Element")
            {
                //Check if the useDynamicElement boolean.
                if (useAutomaticTemplateSelectionByElement == true)
                {
                    //Update the projectile template.
                    UpdateUsedProjectileTemplate();
                }
            }
            //Check if the component is disabled.
            else if (Enabled == false)
            {
                //Nothing to do here.
                return;
            }
            //Check if the modifiers has been changed.
            else if (SkillOwner.GetComponent<SkillsElementModifierComponent>() is SkillsElementModifierComponent)
            {
                //Update the current projectile template pointer.
                UpdateUsedProjectileTemplate();
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// True only when targetFilters holds at least one filter.
        /// </summary>
        public bool NeedToCheckHitObstacle
        {
            get
            {
                //Check if there are any target filters.
                return targetFilters.CharacterTypes != 0 || targetFilters.TargetDestructibles;
            }
        }

        public override bool EffectInProgress { get { return base.EffectInProgress; } }
        bool IBonePositionRequester.VisualOnly { get { return true; } }
        protected override bool ShowPrePoolConditionString { get { return false; } }

        /// <summary>
        /// True once (then cleared) when the template's reflection wrote the computed Used* templates
        /// over the element's selection (the fast access setter), so the selection is made again.
        /// </summary>
        bool PostReflectionFailed
        {
            get
            {
                bool failed = postReflectionFailed;
                postReflectionFailed = false;
                return failed;
            }
        }
        bool postReflectionFailed;

        /// <summary>Next synchronized projectile id.</summary>
        public int NextNetworkId { get { return nextNetworkId; } private set { nextNetworkId = value; } }

        /// <summary>Next regular projectile id.</summary>
        public int NextLocalId { get { return nextLocalId; } private set { nextLocalId = value; } }
        #endregion

        /// <summary>
        /// The token map is empty; SetFastValue below does the dispatch on its own.
        /// </summary>
        static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
        {
        };

        /// <summary>
        /// Unknown tokens are ignored, and level is not read. Each value is unboxed to the exact
        /// property type, so a boxed double passed for ProjectileRange, for example, throws
        /// InvalidCastException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 192332975:
                {
                    MissingProjectileTemplate = (string)value;
                    break;
                }
                case 31857547:
                {
                    UseRandomProjectile = (bool)value;
                    break;
                }
                case 2219157:
                {
                    ProjectileTemplate = (string)value;
                    break;
                }
                case 258288209:
                {
                    RandomProjectileTemplates = (List<string>)value;
                    break;
                }
                case 939117211:
                {
                    UseAutomaticTemplateSelectionByElement = (bool)value;
                    break;
                }
                case 74162216:
                {
                    UseAutomaticAwakenedTemplateSelection = (bool)value;
                    break;
                }
                case 838343168:
                {
                    // Sets the computed template directly; the next UpdateUsedProjectileTemplate
                    // run overwrites it.
                    UsedProjectileTemplate = (string)value;
                    postReflectionFailed = useAutomaticTemplateSelectionByElement;
                    break;
                }
                case 1670233246:
                {
                    // This list is likewise replaced on the next rebuild.
                    UsedRandomProjectileTemplates = (List<string>)value;
                    postReflectionFailed = useAutomaticTemplateSelectionByElement;
                    break;
                }
                case 1840509948:
                {
                    NumberOfInstancesToPool = (int)value;
                    break;
                }
                case 129759343:
                {
                    MaxNumberOfInstancesToPool = (int)value;
                    break;
                }
                case 2080464600:
                {
                    EnforceMaxNumberOfInstances = (bool)value;
                    break;
                }
                case 1262960999:
                {
                    TargetFilter = (SkillComponent.SkillTargetFilter)value;
                    break;
                }
                case 138093011:
                {
                    TargetCharacterType = (CharacterType)value;
                    break;
                }
                case 1074039012:
                {
                    TargetDestructibles = (bool)value;
                    break;
                }
                case 1109855380:
                {
                    ProjectileRange = (float)value;
                    break;
                }
                case 2107059677:
                {
                    SpawnFromPositionHeight = (float)value;
                    break;
                }
                case 1037171782:
                {
                    HomingProjectileLifetimeDuration = (Time)value;
                    break;
                }
                case 326246282:
                {
                    ConstantDuration = (Time)value;
                    break;
                }
                case 894254839:
                {
                    CustomProjectileSpawnPositions = (List<string>)value;
                    break;
                }
                case 1623432176:
                {
                    ProjectileSpawnPosition = (string)value;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Gives the skills of the object's owner an element of its own (template-set); the projectile
    /// launchers pick their element's projectile templates from it.
    /// </summary>
    [Component("Skills/Skills Element Modifier", false)]
    internal class SkillsElementModifierComponent : Component
    {
        /// <summary>
        /// The element the owner's skills take; NotSet leaves theirs.
        /// </summary>
        public Element Element { get; set; } = Element.NotSet;
    }

    /// <summary>
    /// Helpers shared by the combat skills.
    /// </summary>
    internal static class CombatSkillsHelper
    {
        /// <summary>
        /// The element name the owner's element modifiers give: the element of the last enabled
        /// SkillsElementModifierComponent of one of the types on the owner (or below it) that sets
        /// one, else the given element.
        /// </summary>
        public static string GetElementFromModifiers(GameObject owner, string element, List<Type> modifierTypes)
        {
            if (owner == null || modifierTypes == null)
                return element;

            SkillsElementModifierComponent modifier = owner.GetComponentsInChildren<SkillsElementModifierComponent>()
                .LastOrDefault(m => m.Enabled && m.Element != Element.NotSet && modifierTypes.Any(t => t.IsInstanceOfType(m)));
            return modifier != null ? modifier.Element.ToString() : element;
        }
    }
}
