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
        private GameplayComponent gameplay;

        #region Attributes
        /// <summary>
        /// The vertical part of the direction is dropped. With 2D arrows, UnitZ is passed as the up
        /// axis.
        /// </summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        public override Vector3 Front
        {
            set
            {
                if (MeshComponent != null)
                    MeshComponent.WorldRotation = InputManager.Use2DArrows ? Quaternion.LookRotation(Vector3.Normalize(Vector3.Horizontal(value)), Vector3.Front) : Quaternion.LookRotation(Vector3.Normalize(Vector3.Horizontal(value)));
            }
        }
        public bool IsVisible { get; private set; }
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
        /// Looked up by name on every read. OnPostStart stores the result in playerFaction.
        /// </summary>
        private FactionComponent PlayerFaction
        {
            get
            {
                return NoRD.Util.Functions.FindFaction("Player", Game.Main.Instance.RootObject);
            }
        }

        /// <summary>
        /// With no owner, the drone counts as part of the Player faction.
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
        public BushComponent Bush { private get { return _bush; } set { _bush = value; } }

        bool IFactionVisible.IsLocallyVisible()
        {
            return IsVisible;
        }

        bool IFactionVisible.IsVisible
        {
            set { IsVisible = value; }
        }

        bool IFactionVisible.IsDead
        {
            // The drone counts as dead as soon as Kill sets Dying, before its object is deleted.
            get { return CompareState(CharacterFollowerState.Dying); }
        }

        [TemplateIgnore(true)]
        [Browsable(false)]
        public GridComponent.Cell Cell { private get { return cell; } set { cell = value; } }
        #endregion

        protected override void OnCreate()
        {
            base.OnCreate();

            // AreaPermissionComponent is only looked up when there is no navigator, so at most one
            // of the two is used.
            navMesh = GameObject.GetComponent<NavMeshComponent>();
            if (navMesh == null) areaPermission = GameObject.GetComponent<AreaPermissionComponent>();

            // Runs after base.OnCreate, which had set this to true.
            InControl = false;

            characterAnimator = GameObject.GetComponent<CharacterAnimatorComponent>();

            if (characterAnimator != null)
            {
                characterAnimator.VariableChangedEvent += OwnerAnimatorPropertyChanged;
                characterAnimator.PropertyChangedEvent += OwnerAnimatorPropertyChanged;
                characterAnimator.ParameterChangedEvent += OwnerAnimatorPropertyChanged;
            }

            weaponRigidBodies = GameObject.GetComponentsInChildren<WeaponRigidBodyComponent>();
            if (weaponRigidBodies != null) {
                Array.ForEach(weaponRigidBodies, x => x.Enable = true);
                Array.ForEach(weaponRigidBodies, x => x.IsTrigger = true);
            }

            materials = GameObject.GetComponentsInChildren<MaterialComponent>();
            meshes = GameObject.GetComponentsInChildren<MeshComponent>();
            MeshComponent.AnimationSpeed = 0f;

            vfxHandler = GameObject.GetComponent<VfxHandlerComponent>();
            visibilityProvider = GameObject.GetComponent<VisibilityProviderComponent>();

            characterHidingFade = GameObject.GetComponent<CharacterHidingFadeComponent>();
            if (characterHidingFade != null)
            {
                characterHidingFade.VisibilityChangedEvent += meshes =>
                {
                    if (characterHidingFade.InControl)
                        IsVisible = visible;
                };
            }
            else IsVisible = visible;

            // Set after base.OnCreate has copied the previous delay into the running countdown, so
            // only teleports after the first one use the zero delay.
            TeleportIdleDelay = new Time(0.0f);
            LookToward(Front, false);
        }

        /// <summary>
        /// Without a MultiplayerComponent, the role stays SinglePlayer and no spawn events are
        /// hooked.
        /// </summary>
        public override void OnPostStart()
        {
            base.OnPostStart();

            grid = Main.Instance.GetComponent<GridComponent>();

            playerFaction = PlayerFaction;
            multiplayer = playerFaction != null ? playerFaction.GetComponent<MultiplayerComponent>() : null;
            applicationRole = ApplicationRole.SinglePlayer;
            if (multiplayer != null)
            {
                multiplayer.StartedClientReconnectionEvent += OnClientReconnection;
                applicationRole = multiplayer.ApplicationRole;

                // Subscribes at every level of the TemplateComponent chain. OnDestroy walks the
                // same chain to unsubscribe.
                IRoutedEventNode eventHost = playerFaction;
                while (eventHost != null)
                {
                    eventHost.Spawned.SpawnedEvent += CharacterSpawnedEvent;
                    eventHost.Spawned.UnspawnedEvent += CharacterUnspawnedEvent;

                    eventHost = eventHost.TemplateComponent;
                }
            }

            UpdateCell();
        }
        public override void OnPostUpdate()
        {
            base.OnPostUpdate();

            UpdateRotation();
            UpdateCell();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Detaches from the owner first, which also removes the gameplay handlers through the
            // override.
            SetOwner(null);

            if (gameplay != null)
            {
                gameplay.CharacterHit.Remove(OwnerDeathEvent);
                gameplay.SkillHit.Remove(OwnerAutoAttackSkillActivation, -1);
                gameplay.SkillTriggered.Remove(OwnerSkillActivationWithTarget, -1);
            }

            if (characterHidingFade != null)
            {
                characterHidingFade.VisibilityChangedEvent -= null;
            }

            if (multiplayer != null)
            {
                threads.EndByParent(multiplayer);

                IRoutedEventNode eventHost = playerFaction;
                while (eventHost != null)
                {
                    eventHost.Spawned.SpawnedEvent -= CharacterSpawnedEvent;
                    eventHost.Spawned.UnspawnedEvent -= CharacterUnspawnedEvent;

                    eventHost = eventHost.TemplateComponent;
                }
            }

            // Returns the occupied grid cell and clears it, so the agent is not left on the grid.
            if (grid != null && Cell != null)
            {
                grid.AddAgentTo(Cell, GridComponent.NodeType.Obstacle, false);
                Cell = null;
            }
        }

        /// <summary>
        /// The handlers are removed from the old owner's gameplay before gameplay is reassigned, so
        /// the old owner's events are released.
        /// </summary>
        public override void SetOwner(CharacterComponent newOwner)
        {
            base.SetOwner(newOwner);
            if (gameplay != null)
            {
                gameplay.CharacterHit.Remove(OwnerDeathEvent);
                gameplay.SkillHit.Remove(OwnerAutoAttackSkillActivation, -1);
                gameplay.SkillTriggered.Remove(OwnerSkillActivationWithTarget, -1);
            }

            gameplay = owner != null ? owner.GameplayComponent : null;

            if (gameplay != null)
            {
                gameplay.CharacterHit.Add(OwnerDeathEvent, -1);
                gameplay.SkillHit.Add(OwnerAutoAttackSkillActivation, -1);
                gameplay.SkillTriggered.Add(OwnerSkillActivationWithTarget, -1);
            }

            UpdateCell();
        }

        public void LookAt(Vector3 position, bool locked)
        {
            LookToward(position - WorldPosition, locked);
        }
        public void LookToward(Vector3 direction, bool locked)
        {
            // Skips the update when neither the lock nor the direction has changed.
            if (locked == lockedLook && direction.Equals(Front)) return;

            lockedLook = locked;
            Front = direction;
        }
        public void ResetLook()
        {
            if (owner == null)
                return;

            lockedLook = false;

            var diff = WorldPosition - owner.Position;

            // Faces toward the owner: -diff equals owner position minus own position.
            Front = -diff;
        }

        public void PlayAttackAnimation()
        {
            if (characterAnimator != null)
                characterAnimator.PlayAttack();
        }
        public void PlaySkillAnimation(int skillIndex)
        {
            if (characterAnimator != null)
                characterAnimator.PlaySkill(skillIndex);
        }
        public void InterruptAnimation()
        {
            if (characterAnimator != null)
                characterAnimator.Interrupt();
        }
        protected override void SetIdle()
        {
            base.SetIdle();

            InControl = false;
        }
        /// <summary>
        /// Runs after the base method, so its IsRunning value wins: ComingCloser ends not running
        /// even though the base set it to true.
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

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        private void BroadcastArrivedAtOverridePos(Vector3 worldPosition, RemoteSource source = null)
        {
            // Moves halfway toward a reported position more than 0.1 away: 1.0 apart becomes 0.5
            // apart on each call.
            if(Vector3.Distance(WorldPosition, worldPosition) > 0.1f)
            {
                Vector3 newPos = Vector3.Lerp(WorldPosition, worldPosition, 0.5f);

                SetPositionAndSerialize(newPos, newPos);
                return;
            }

            // A local call with the positions already within 0.1 serializes the received position
            // as the second argument.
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
        private void OwnerDeathEvent(object sender, DamageReceivedEventArgs e)
        {
            if (e.Damaged == owner)
                Kill();
        }
        /// <summary>
        /// The timer is kept at 1.5 s or more. A longer time already remaining is kept.
        /// </summary>
        private void OwnerAutoAttackSkillActivation(object sender, SkillTriggerEventArgs e)
        {
            if (e.Target == owner && e.Type == SkillType.AutoAttack)
                justAttackedTimer.Seconds = Math.Max(justAttackedTimer.Seconds, 1.5f);
        }
        private void OwnerSkillActivationWithTarget(object sender, SkillTriggerWithTargetEventArgs e)
        {
            if (e.Target == owner)
                justAttackedTimer.Seconds = Math.Max(justAttackedTimer.Seconds, 1.5f);
        }

        private void OwnerAnimatorPropertyChanged(Component sender, string propertyName)
        {
            // The drone's object is deleted only when the death animation stops while in the Dying
            // state.
            if(CompareState(CharacterFollowerState.Dying) && propertyName.Equals("CharacterDeath stop"))
                UnsafeMemory.Delete(GameObject);
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        public override void ResetGoToPosition()
        {
            base.ResetGoToPosition();
        }

        public void ForceVisibilityInBush(GameObject target)
        {
            // Only the dash-teleport skill template forces the drone to be visible in the bush.
            if (Bush == null || target.Template != "Powers/Teleportation/DashTeleport_Skill.template")
                return;

            if (!Bush.Has(this))
                Bush.Add(this, true);
            else
                Bush.SetVisibility(this, true);
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        protected override void Teleport(Vector3 newPos)
        {
            base.Teleport(newPos);

            LookAt(owner.Position, false);
        }

        private void UpdateRotation()
        {
            // While locked, the owner's shoot offset is added around the X axis on every
            // post-update, and owner must be set.
            if (lockedLook)
            {
                if (MeshComponent != null)
                    MeshComponent.WorldRotation = MeshComponent.WorldRotation * Quaternion.RotationAxis(MeshComponent.WorldRotation.AxisX, owner.ShootRotationOffset);
                return;
            }

            var navMesh = this.navMesh ?? GameObject.GetComponent<NavMeshComponent>();
            if (navMesh == null)
            {
                LookToward(Front, false);
                return;
            }

            var velocity = navMesh.Velocity;
            if (velocity.SquareMagnitude() != 0f)
            {
                float t = 2.0f - ((1.0f - Delta.Seconds) * 20.0f);
                Vector3 dest = Vector3.Normalize(velocity) * 200.0f;
                Front = Vector3.Lerp(Front, dest, t);
            }
            else LookToward(Front, false);
        }

        /// <summary>
        /// Server only. Spawn subscriptions move from the sender's chain to the new prefab's chain.
        /// The prefab chain is hooked before the sender chain is unhooked.
        /// </summary>
        private void CharacterSpawnedEvent(IRoutedEventNode sender, CharacterSpawnedEventArgs e)
        {
            if (e.PrefabSpawner == null && gameplay != null && gameplay.IsServer)
            {
                IRoutedEventNode eventHost = e.Prefab;
                while (eventHost != null)
                {
                    eventHost.Spawned.SpawnedEvent += CharacterSpawnedEvent;
                    eventHost.Spawned.UnspawnedEvent += CharacterUnspawnedEvent;

                    eventHost = eventHost.TemplateComponent;
                }

                eventHost = sender;
                while (eventHost != null)
                {
                    eventHost.Spawned.SpawnedEvent -= CharacterSpawnedEvent;
                    eventHost.Spawned.UnspawnedEvent -= CharacterUnspawnedEvent;

                    eventHost = eventHost.TemplateComponent;
                }
            }
        }
        private void CharacterUnspawnedEvent(IRoutedEventNode sender, CharacterUnspawnedEventArgs e)
        {
            // A character that unspawns is deleted only while the drone is not Dying.
            if (e.PrefabSpawner == null && !CompareState(CharacterFollowerState.Dying) && (e.Character == GameObject || (e.Character is GameObject && e.Character.Equals(owner.Path))))
                UnsafeMemory.Delete(e.Character);
        }
        private void OnClientReconnection(object sender, EventArgs e)
        {
            // Sends the current position and override to the owner and server peers so both agree
            // after reconnecting.
            RemoteMethod(BroadcastReconnection, Rpc.DefaultPermission, new Peer.Permission[] { Peer.Permission.Owner, Peer.Permission.Server }, WorldPosition, overridePos);
        }
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        private void BroadcastReconnection(Vector3 worldPosition, Vector3? overridePos)
        {
            // With no override, the drone jumps to the sent position before going Idle. Otherwise
            // it only goes Idle.
            if (overridePos == null)
            {
                Teleport(worldPosition);
                OnArrivedAtOverridePos();
            }
            else OnArrivedAtOverridePos();
        }

        private void FadeOutMesh(MeshComponent x) {
            // Black with alpha 0.01, so the mesh is nearly invisible but still drawn.
            x.DiffuseColor = new NoRD.AI.Color(0f, 0f, 0f, 0.01f);
        }
        private void SubscribeSkillInterrupted(SkillComponent skill)
        {
            // An interrupted skill stops the animator's current animation.
            skill.SkillOwner.InterruptedEvent += MorphemeUpdateEnd;
        }
        private void UnsubscribeSkillInterrupted(SkillComponent skill)
        {
            skill.SkillOwner.InterruptedEvent -= MorphemeUpdateEnd;
        }
        private void MorphemeUpdateEnd(object sender, EventArgs e)
        {
            InterruptAnimation();
        }
    }
}
