using System;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Templates;
using Ixtarex.OnlinePlatform;

namespace Game
{
    [Scriptable]
    [Component("Objects/Pet", false)]
    class PetComponent : CharacterFollowerComponent, IFastAccess
    {
        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public MaterialComponent[] Materials
        {
            get;
            private set;
        }

        // Private members
        private MeshComponent[] meshes;
        private NavQueryComponent navQuery;
        private MOBAMinionAnimatorComponent petAnimator = new MOBAMinionAnimatorComponent();
        private bool isVictorious = false;

        public Time IdleCombatDuration
        {
            set { }
        }

        // Methods
        protected override void OnCreate()
        {
            base.OnCreate();

            // Rebuilds the mesh list from Materials only if Materials was filled before creation;
            // otherwise meshes stays null until OnStart gathers them.
            meshes = Materials != null ? (from x in Materials select x.Mesh).ToArray() : null;
            InitializeAuthority();
        }

        public override void OnStart()
        {
            // Passing true also collects components on inactive children. This replaces whatever
            // OnCreate derived.
            meshes = GetComponentsInChildren<MeshComponent>(true);
            Materials = GetComponentsInChildren<MaterialComponent>(true);

            base.OnStart();

            navQuery = GameObject.GetComponent<NavQueryComponent>();

            // The animator has to be bound to the PetModel child before Start is called on it.
            SetGameObject(petAnimator, FindChildGameObject("PetModel"), true);
            petAnimator.Start();

            // Network asset 0 is the default set at start. PlayAnimation switches to asset 1 only
            // for the victory message.
            MorphemeNetworkComponent = GameObject.FindComponent<MorphemeNetworkComponent>(true);

            // Update Morpheme network
            if (MorphemeNetworkComponent) MorphemeNetworkComponent.SetActiveNetwork(0);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnStop()
        {
            base.OnStop();
        }

        public override void SetOwner(CharacterComponent newOwner)
        {
            base.SetOwner(newOwner);
            // Only the server hooks the owner's event, so each owner hit is applied to the pet
            // once, on the server.
            if (IsServer)
            {
                owner.StatusAdded += OwnerDamageReceived;
            }
        }

        protected override void SetIdle()
        {
            currentState = CharacterFollowerState.IDLE;

            if (navQuery != null)
            {
                navQuery.SetEnabled(false);
            }
            if (particleController != null)
            {
                particleController.StopParticles(true);
            }
            MorphemeMessage message = new MorphemeMessage();
            // After Victory, idle plays the "Victory" message. Otherwise Sender stays unset and
            // PlayAnimation selects network 0.
            if (isVictorious)
            {
                message.Sender = "Victory";
            }
            PlayAnimation(message);
        }

        protected override void SetRunning(CharacterFollowerState newState)
        {
            currentState = newState;

            if (navQuery != null)
            {
                navQuery.SetEnabled(true);
            }
            if (particleController != null)
            {
                particleController.StartParticles();
            }

            MorphemeMessage message = new MorphemeMessage();
            message.Sender = "Run";
            PlayAnimation(message);
        }

        public override void Kill()
        {
            FXManager.Instance.SpawnFX(FXManager.EntityType.Pet, FXManager.FXCategory.CharacterDeath, Transform.Position, true, null);

            Destroy();
        }

        // The pet has had enough - it wins!
        public void Victory()
        {
            if (owner.IsOwner)
            {
                MOBAGameMode.VictoryChaseStarted();
            }

            isVictorious = true;
            // Running first turns on navigation and particles and sends "Run". SetIdle then turns
            // both off and ends in IDLE playing "Victory".
            SetRunning(CharacterFollowerState.RUNNING_TO_OWNER);
            SetIdle();
        }

        // Destroy the Pet when is time to relocate
        public void Destroy()
        {
            FXManager.Instance.RemoveFXBySpawnPoint(Id, FXManager.EntityType.Minion);
            // These flags are set on every peer, but only the server removes the object from the
            // session.
            isDestroyed = true;
            currentState = CharacterFollowerState.DISABLED;
            if (MasterServer.Instance.IsServer) 
                ConnectionManager.Instance.Server.RemoveGameObject(GameObject, true);
        }

        // Master way to show and hide the Pet
        public void SetVisible(bool visible)
        {
            // This queries the children on every call rather than using the cached meshes array.
            MeshComponent[] allMaterials = GetComponentsInChildren<MeshComponent>();

            Array.ForEach(allMaterials, x => x.Visible = visible);
        }

        private void OwnerDamageReceived(object sender, DamageReceivedEventArgs e)
        {
            DealDamage(e.Amount, e.Inflictor, HealthComponent.DamageType.NORMAL_ATTACK);
        }

        private void PlayAnimation(MorphemeMessage message)
        {
            // Animation messages go out only on the locally owned peer, and only after the
            // animator exists and the component has started.
            if (IsLocallyOwned && petAnimator != null && isStarted)
            {
                //Apparently, MorphemeNetworkComponent is null because the pet creation was by-passed
                if (MorphemeNetworkComponent == null) 
                {
                    MorphemeNetworkComponent = GameObject.FindComponent<MorphemeNetworkComponent>(true);
                }

                // Update Morpheme network
                if (MorphemeNetworkComponent)
                {
                    // Any sender other than "Victory", including an unset one, selects network
                    // asset 0.
                    if (message.Sender == "Victory")
                    {
                        MorphemeNetworkComponent.SetActiveNetwork(1); //Set Network Asset 1
                    }
                    else
                    {
                        MorphemeNetworkComponent.SetActiveNetwork(0); //Set Network Asset 0
                    }
                }


                MorphemeLogic.SendMessage(petAnimator, GameObject, message);
            }
        }
    }
}
