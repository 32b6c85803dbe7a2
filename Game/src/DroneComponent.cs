/*
 * Makes a drone follow its owning character using the follower logic, and lets it take part in
 * faction visibility and the level grid. On creation it collects its own components and turns its
 * weapon bodies into triggers. After start it finds the grid and, in multiplayer, hooks
 * reconnection and the character spawn and unspawn events up the player faction's parent chain.
 * Each post-update turns the mesh toward its motion, or applies a locked look, and refreshes its
 * grid cell. SetOwner also listens to the owner's death and skill activations, which kill the
 * drone or refresh its just-attacked timer.
 */
using Game.Util;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Component = Ixtarex.Engine.Component;
using Math = System.Math;

namespace Game
{
    [Component("Objects/Drone", false)]
    internal partial class DroneComponent : CharacterFollowerComponent, IFactionVisible
    {
        private bool visible;
        private BushComponent _bush;
        private GridComponent.Cell cell;
        /// <summary>
        /// While true, UpdateRotation applies the owner's shoot offset instead of steering toward
        /// the drone's motion.
        /// </summary>
        private bool lockedLook;
        private CharacterAnimatorComponent characterAnimator;
        private WeaponRigidBodyComponent[] weaponRigidBodies;
        private MaterialComponent[] materials;
        private MeshComponent[] meshes;
        private VfxHandlerComponent vfxHandler;
        private VisibilityProviderComponent visibilityProvider;
        private CharacterHidingFadeComponent characterHidingFade;
        private GridComponent grid;
        private FactionComponent playerFaction;
        private MultiplayerComponent multiplayer;
        private ApplicationRole applicationRole;
        /// <summary>
        /// The owner whose death and skill activations the drone listens to (SetOwner hooks them).
        /// </summary>
        private CharacterComponent gameplay;
        /// <summary>
        /// Position at the previous UpdateRotation, used to get the distance moved in one frame.
        /// </summary>
        private Vector3 lastPosition;

        #region Attributes
        [TemplateIgnore(true)]
        [Browsable(false)]
        public override Vector3 Front
        {
            // Turns only the mesh, facing the horizontal part of the value; with 2D arrows,
            // Vector3.Front is passed as the second LookAt argument.
            set
            {
                if (MeshComponent != null)
                    MeshComponent.GameObject.WorldRotation = Use2DArrows ? Quaternion.LookAt(Vector3.Normalize(Horizontal(value)), Vector3.Front) : Quaternion.LookAt(Vector3.Normalize(Horizontal(value)));
            }
        }
        /// <summary>
        /// Written by the faction visibility system through IFactionVisible.IsVisible, and by the
        /// hiding fade when its target changes.
        /// </summary>
        public bool IsVisible { get; private set; }
        /// <summary>
        /// Set by the template when the game is played with 2D arrows: the drone's mesh then turns
        /// with Front as its up axis.
        /// </summary>
        public bool Use2DArrows { get; set; }
        /// <summary>
        /// The drone's mesh: the first one on its object or below, null when it has none.
        /// </summary>
        private MeshComponent MeshComponent
        {
            // Searched again on each access.
            get { return GameObject.GetComponentsInChildren<MeshComponent>().FirstOrDefault(); }
        }
        /// <summary>
        /// Owner and team ids set by the drone's spawner; ushort.MaxValue while unassigned.
        /// </summary>
        public ushort OwnerID { get; set; } = ushort.MaxValue;
        public ushort TeamID { get; set; } = ushort.MaxValue;
        /// <summary>
        /// The element the drone takes from its owner character; Element.Count for none.
        /// </summary>
        public Element Element { get; set; } = Element.Count;
        public override bool InControl { get; protected set; }
        /// <summary>
        /// Looked up by name from the factions registry on each access.
        /// </summary>
        private FactionComponent PlayerFaction
        {
            get
            {
                return Factions.Instance.Faction("Player");
            }
        }

        /// <summary>
        /// An unowned drone counts as part of the player faction; otherwise it shares its owner's
        /// faction.
        /// </summary>
        FactionComponent IFactionVisible.Faction
        {
            get
            {
                if (owner == null)
                    return PlayerFaction;
                else
                    return owner.Faction;
            }
        }

        [TemplateIgnore(true)]
        [Browsable(false)]
        public BushComponent Bush { get { return _bush; } set { _bush = value; } }

        bool IFactionVisible.IsLocallyVisible()
        {
            return IsVisible;
        }

        bool IFactionVisible.IsVisible
        {
            set { IsVisible = value; }
        }

        /// <summary>
        /// The drone sees as far as its visibility provider reaches (nothing without one).
        /// </summary>
        float IFactionVisible.Range
        {
            get { return visibilityProvider != null ? visibilityProvider.VisibilityRange : 0f; }
        }

        /// <summary>
        /// One set per drone, created with it.
        /// </summary>
        private readonly ActiveVisibilityProviders activeVisibilityProviders = new ActiveVisibilityProviders();

        ActiveVisibilityProviders IFactionVisible.ActiveVisibilityProviders
        {
            get { return activeVisibilityProviders; }
        }

        bool IFactionVisible.IsDead
        {
            // A dying drone counts as dead for visibility.
            get { return CompareState(CharacterFollowerState.Dying); }
        }

        [TemplateIgnore(true)]
        [Browsable(false)]
        public GridComponent.Cell Cell { get { return cell; } set { cell = value; } }

        /// <summary>
        /// -1 on both axes while the drone has no cell.
        /// </summary>
        int IFactionVisible.GridX { get { return cell != null ? cell.X : -1; } }
        int IFactionVisible.GridY { get { return cell != null ? cell.Y : -1; } }
        Vector3 IFactionVisible.Position { get { return WorldPosition; } }

        /// <summary>
        /// Only the new cell is kept; the coordinates and old cell are not used.
        /// </summary>
        void IFactionVisible.ChangeCell(int x, int y, GridComponent.Cell oldCell, GridComponent.Cell newCell)
        {
            cell = newCell;
        }
        #endregion

        protected override void OnCreate()
        {
            base.OnCreate();

            // navMesh is preferred, and areaPermission is fetched only when there is no navMesh,
            // so at most one of them is set.
            navMesh = GameObject.GetComponent<NavMeshComponent>();
            if (navMesh == null) areaPermission = GameObject.GetComponent<AreaPermissionComponent>();

            // Base OnCreate has just set InControl to true; the drone starts out not in control.
            InControl = false;

            characterAnimator = GameObject.GetComponent<CharacterAnimatorComponent>();

            if (characterAnimator != null)
            {
                characterAnimator.PropertyChanged += OwnerAnimatorPropertyChanged;
            }

            weaponRigidBodies = GameObject.GetComponentsInChildren<WeaponRigidBodyComponent>().ToArray();
            if (weaponRigidBodies != null) {
                Array.ForEach(weaponRigidBodies, x => x.Enabled = true);
                Array.ForEach(weaponRigidBodies, x => x.IsTrigger = true);
            }

            materials = GameObject.GetComponentsInChildren<MaterialComponent>().ToArray();
            meshes = GameObject.GetComponentsInChildren<MeshComponent>().ToArray();
            // Sets the animation speed of the first mesh to zero.
            MeshComponent.AnimationSpeed = 0f;

            vfxHandler = GameObject.GetComponent<VfxHandlerComponent>();
            visibilityProvider = GameObject.GetComponent<VisibilityProviderComponent>();

            characterHidingFade = GameObject.GetComponent<CharacterHidingFadeComponent>();
            // With a hiding fade, IsVisible is refreshed on each target change while the fade is
            // enabled; without one, it is set once here.
            if (characterHidingFade != null)
            {
                characterHidingFade.TargetChangedEvent += (sender, e) =>
                {
                    if (characterHidingFade.Enabled)
                        IsVisible = visible;
                };
            }
            else IsVisible = visible;

            // Base OnCreate has already copied the earlier delay into the running cooldown. This
            // makes later teleports restart with no cooldown.
            TeleportIdleDelay = new Time(0.0f);
            LookToward(Front, false);
        }

        public override void OnPostStart()
        {
            base.OnPostStart();

            grid = World.Root.GetComponent<GridComponent>(true);

            playerFaction = PlayerFaction;
            multiplayer = playerFaction != null ? playerFaction.GetComponent<MultiplayerComponent>() : null;
            applicationRole = new ApplicationRole(World);
            if (multiplayer != null)
            {
                multiplayer.OnClientReconnection += OnClientReconnection;
                applicationRole = new ApplicationRole(World);

                // Handlers sit on the player faction and on each of its ancestors, so a spawn or
                // unspawn routed through any of them reaches the drone.
                IRoutedEventNode eventHost = playerFaction;
                while (eventHost != null)
                {
                    eventHost.AddHandler(CharacterComponent.CharacterSpawnedEvent, CharacterSpawnedEvent);
                    eventHost.AddHandler(CharacterComponent.CharacterUnspawnedEvent, CharacterUnspawnedEvent);

                    eventHost = eventHost.Parent;
                }
            }

            UpdateCell();
        }
        /// <summary>
        /// Runs after the movement done in OnUpdate, so rotation and cell reflect this frame's
        /// position.
        /// </summary>
        public override void OnPostUpdate()
        {
            base.OnPostUpdate();

            UpdateRotation();
            UpdateCell();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Detaches from the owner first; through the override, this also drops the owner's
            // death and skill handlers.
            SetOwner(null);

            if (gameplay != null)
            {
                gameplay.Health.DeathEvent -= OwnerDeathEvent;
                foreach (SkillComponent skill in gameplay.SkillManager.AllSkills) skill.OnAutoAttackSkillActivation -= OwnerAutoAttackSkillActivation;
                foreach (SkillComponent skill in gameplay.SkillManager.AllSkills) skill.OnSkillActivationWithTarget -= OwnerSkillActivationWithTarget;
            }

            if (characterHidingFade != null)
            {
                characterHidingFade.TargetChangedEvent -= null;
            }

            if (multiplayer != null)
            {
                IRoutedEventNode eventHost = playerFaction;
                while (eventHost != null)
                {
                    eventHost.RemoveHandler(CharacterComponent.CharacterSpawnedEvent, CharacterSpawnedEvent);
                    eventHost.RemoveHandler(CharacterComponent.CharacterUnspawnedEvent, CharacterUnspawnedEvent);

                    eventHost = eventHost.Parent;
                }
            }

            // Takes the drone out of its grid cell so the grid keeps no reference to it.
            if (grid != null && Cell != null)
            {
                Cell.Remove(this);
                Cell = null;
            }
        }

        /// <summary>
        /// The base call runs first, so owner already holds the new owner when gameplay copies it.
        /// The old owner's handlers are removed before the swap. Only skills the owner has at this
        /// call are hooked.
        /// </summary>
        public override void SetOwner(CharacterComponent newOwner)
        {
            base.SetOwner(newOwner);
            if (gameplay != null)
            {
                gameplay.Health.DeathEvent -= OwnerDeathEvent;
                foreach (SkillComponent skill in gameplay.SkillManager.AllSkills) skill.OnAutoAttackSkillActivation -= OwnerAutoAttackSkillActivation;
                foreach (SkillComponent skill in gameplay.SkillManager.AllSkills) skill.OnSkillActivationWithTarget -= OwnerSkillActivationWithTarget;
            }

            gameplay = owner;

            if (gameplay != null)
            {
                gameplay.Health.DeathEvent += OwnerDeathEvent;
                foreach (SkillComponent skill in gameplay.SkillManager.AllSkills) skill.OnAutoAttackSkillActivation += OwnerAutoAttackSkillActivation;
                foreach (SkillComponent skill in gameplay.SkillManager.AllSkills) skill.OnSkillActivationWithTarget += OwnerSkillActivationWithTarget;
            }

            UpdateCell();
        }

        /// <summary>
        /// Faces along the line from the drone to the given point.
        /// </summary>
        public void LookAt(Vector3 position, bool locked)
        {
            LookToward(position - WorldPosition, locked);
        }
        public void LookToward(Vector3 direction, bool locked)
        {
            // Returns early when neither the lock nor the direction would change.
            if (locked == lockedLook && direction.Equals(Front)) return;

            lockedLook = locked;
            Front = direction;
        }
        /// <summary>
        /// Unlocks the look and faces the owner: -diff is the vector from the drone to the owner.
        /// </summary>
        public void ResetLook()
        {
            if (owner == null)
                return;

            lockedLook = false;

            var diff = WorldPosition - owner.Position;

            Front = -diff;
        }

        public void PlayAttackAnimation()
        {
            if (characterAnimator != null)
                characterAnimator.SendMorphemeMessage(MorphemeMessage.Attack);
        }
        /// <summary>
        /// skillIndex counts the skills found on the drone and its children, in search order; an
        /// index past the end makes ElementAt throw.
        /// </summary>
        public void PlaySkillAnimation(int skillIndex)
        {
            if (characterAnimator != null)
                characterAnimator.PlayCurrentSkillAnimation(GameObject.GetComponentsInChildren<SkillComponent>().ElementAt(skillIndex));
        }
        public void InterruptAnimation()
        {
            if (characterAnimator != null)
                characterAnimator.InterruptAnimation();
        }
        /// <summary>
        /// The drone also gives up control when it goes idle.
        /// </summary>
        protected override void SetIdle()
        {
            base.SetIdle();

            InControl = false;
        }
        /// <summary>
        /// Runs after the base, so its navigator flag wins. Idle and ComingCloser turn the
        /// navigator off, which undoes the base's on for ComingCloser, and MovingAway turns it on.
        /// </summary>
        protected override void SetRunning(CharacterFollowerState newState)
        {
            base.SetRunning(newState);

            if (newState == CharacterFollowerState.Idle || newState == CharacterFollowerState.ComingCloser)
            {
                if (navMesh != null)
                    navMesh.IsRunning = false;
                else if (areaPermission != null)
                    areaPermission.IsRunning = false;
            }
            else if (newState == CharacterFollowerState.MovingAway)
            {
                if (navMesh != null)
                    navMesh.IsRunning = true;
                else if (areaPermission != null)
                    areaPermission.IsRunning = true;
            }
        }

        protected override void OnArrivedAtOverridePos()
        {
            base.OnArrivedAtOverridePos();
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Owner, true, false)]
        private void BroadcastArrivedAtOverridePos(Vector3 worldPosition, RemoteSource source = null)
        {
            // More than 0.1 apart, the drone moves halfway and sends that midpoint. Example: at
            // (0,0,0) with (1,0,0) reported, it goes to (0.5,0,0).
            if(Vector3.Distance(WorldPosition, worldPosition) > 0.1f)
            {
                Vector3 newPos = Vector3.Lerp(WorldPosition, worldPosition, 0.5f);

                SetPositionAndSerialize(newPos, newPos);
                return;
            }

            // Within 0.1, a call with no source keeps the current position but sends the reported
            // one; a call with a source changes nothing.
            if (source == null)
            {
                SetPositionAndSerialize(WorldPosition, worldPosition);
                return;
            }
        }
        
        private void OwnerVictoryEvent(object sender, EventArgs e)
        {
            ResetGoToPosition();
        }
        /// <summary>
        /// Only the owner's own health dying kills the drone.
        /// </summary>
        private void OwnerDeathEvent(object sender, DamageReceivedEventArgs e)
        {
            if (sender == owner.Health)
                Kill();
        }
        private void OwnerAutoAttackSkillActivation(object sender, SkillTriggerEventArgs e)
        {
            // An owner auto-attack raises the timer to at least 1.5 seconds and keeps a longer
            // remaining time. Example: 0.4 left becomes 1.5, and 2.0 stays 2.0.
            if (e.GameObject == owner.GameObject && ((SkillComponent)sender).IsAutoAttack)
                justAttackedTimer = Math.Max(justAttackedTimer.Seconds, 1.5f);
        }
        private void OwnerSkillActivationWithTarget(object sender, SkillTriggerWithTargetEventArgs e)
        {
            // Refreshes the timer the same way when the owner is the target of a skill.
            if (e.Target == owner.GameObject)
                justAttackedTimer = Math.Max(justAttackedTimer.Seconds, 1.5f);
        }

        private void OwnerAnimatorPropertyChanged(Component sender, string propertyName)
        {
            // A dying drone is destroyed once its animator reports the death-stop property.
            if(CompareState(CharacterFollowerState.Dying) && propertyName.Equals("CharacterDeath stop"))
                GameObject.Destroy();
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Owner, true, false)]
        public override void ResetGoToPosition()
        {
            base.ResetGoToPosition();
        }

        public void ForceVisibilityInBush(GameObject target)
        {
            // Acts only while the drone is in a bush and the target's template has that exact
            // name. It then adds the drone to the bush as visible, or sets its visibility if it is
            // already there.
            if (Bush == null || target.Template?.Name.Name != "Powers/Teleportation/DashTeleport_Skill.template")
                return;

            if (!Bush.Has(this))
                Bush.Add(this, true);
            else
                Bush.SetVisibility(this, true);
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Owner, true, false)]
        protected override void Teleport(Vector3 newPos)
        {
            base.Teleport(newPos);

            // After the base teleport, the drone faces its owner.
            LookAt(owner.Position, false);
        }

        private void UpdateRotation()
        {
            if (lockedLook)
            {
                // The offset is multiplied onto the current rotation each frame, so the turn adds
                // up over locked frames.
                if (MeshComponent != null)
                    MeshComponent.GameObject.WorldRotation = MeshComponent.GameObject.WorldRotation * Quaternion.FromAngleAxis(owner.ShootRotationOffset, MeshComponent.GameObject.WorldRotation * Vector3.Right);
                return;
            }

            // Without a nav mesh, the facing is left as it is.
            var navMesh = this.navMesh ?? GameObject.GetComponent<NavMeshComponent>();
            if (navMesh == null)
            {
                LookToward(Front, false);
                return;
            }

            var velocity = WorldPosition - lastPosition;
            lastPosition = WorldPosition;
            if (velocity.LengthSq != 0f)
            {
                float t = 2.0f - ((1.0f - World.DeltaTime.Seconds) * 20.0f);
                // The target is the motion direction scaled to length 200, and Front is
                // interpolated toward it.
                Vector3 dest = Vector3.Normalize(velocity) * 200.0f;
                Front = Vector3.Lerp(Front, dest, t);
            }
            else LookToward(Front, false);
        }

        private void CharacterSpawnedEvent(IRoutedEventNode sender, CharacterSpawnedEventArgs e)
        {
            // On a multiplayer server, the handlers are added along the spawned character's parent
            // chain and then removed from the sender's chain.
            if (applicationRole != null && applicationRole.IsMultiplayerServer)
            {
                IRoutedEventNode eventHost = e.Character;
                while (eventHost != null)
                {
                    eventHost.AddHandler(CharacterComponent.CharacterSpawnedEvent, CharacterSpawnedEvent);
                    eventHost.AddHandler(CharacterComponent.CharacterUnspawnedEvent, CharacterUnspawnedEvent);

                    eventHost = eventHost.Parent;
                }

                eventHost = sender;
                while (eventHost != null)
                {
                    eventHost.RemoveHandler(CharacterComponent.CharacterSpawnedEvent, CharacterSpawnedEvent);
                    eventHost.RemoveHandler(CharacterComponent.CharacterUnspawnedEvent, CharacterUnspawnedEvent);

                    eventHost = eventHost.Parent;
                }
            }
        }
        private void CharacterUnspawnedEvent(IRoutedEventNode sender, CharacterUnspawnedEventArgs e)
        {
            // When the drone itself or its owner unspawns, that character's object is destroyed,
            // unless the drone is already dying.
            if (!CompareState(CharacterFollowerState.Dying) && (e.Character.GameObject == GameObject || e.Character == owner))
                e.Character.GameObject.Destroy();
        }
        private void OnClientReconnection(object sender, EventArgs e)
        {
            // Sends the drone's current position and override point.
            BroadcastReconnection(WorldPosition, overridePos);
        }
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Owner, true, false)]
        private void BroadcastReconnection(Vector3 worldPosition, Vector3? overridePos)
        {
            // Without an override point, the drone is teleported to the sent position; either way
            // it then goes idle, which clears any override.
            if (overridePos == null)
            {
                Teleport(worldPosition);
                OnArrivedAtOverridePos();
            }
            else OnArrivedAtOverridePos();
        }

        private void FadeOutMesh(MeshComponent x) {
            x.Color = new Color(0f, 0f, 0f, 0.01f);
        }
        private void SubscribeSkillInterrupted(SkillComponent skill)
        {
            skill.OnSkillFinished += MorphemeUpdateEnd;
        }
        private void UnsubscribeSkillInterrupted(SkillComponent skill)
        {
            skill.OnSkillFinished -= MorphemeUpdateEnd;
        }
        /// <summary>
        /// Stops the current animation when a subscribed skill finishes.
        /// </summary>
        private void MorphemeUpdateEnd(object sender, EventArgs e)
        {
            InterruptAnimation();
        }

        /// <summary>
        /// Puts the drone in the level grid's cell it stands in (none without a grid).
        /// </summary>
        private void UpdateCell()
        {
            if (grid != null && grid.HasGrid)
                grid.UpdatePosition(this);
        }

        /// <summary>
        /// Puts the drone at position and hands serializedPosition on to its synchronization as
        /// the place the other peers get.
        /// </summary>
        private void SetPositionAndSerialize(Vector3 position, Vector3 serializedPosition)
        {
            WorldPosition = position;
            Notify(serializedPosition, "WorldPosition");
        }

        /// <summary>
        /// The direction on the ground plane: its vertical part dropped.
        /// </summary>
        private static Vector3 Horizontal(Vector3 direction)
        {
            return new Vector3(direction.X, 0f, direction.Z);
        }
    }
}
