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
        private bool isDestroyed = false;
        private ParticleSystemComponent particleController;
        private MorphemeComponent MorphemeNetworkComponent;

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
            meshes = Materials != null ? (from x in Materials select x.GameObject.GetComponent<MeshComponent>()).ToArray() : null;
        }

        public override void OnStart()
        {
            // Passing true also collects components on inactive children. This replaces whatever
            // OnCreate derived.
            meshes = GameObject.GetComponentsInChildren<MeshComponent>(true).ToArray();
            Materials = GameObject.GetComponentsInChildren<MaterialComponent>(true).ToArray();
            particleController = GameObject.GetComponentInChildren<ParticleSystemComponent>(true);

            base.OnStart();

            navQuery = GameObject.GetComponent<NavQueryComponent>();

            // The animator has to be bound to the PetModel child before Start is called on it.
            GameObject.Find("PetModel")?.AddComponent(petAnimator);
            petAnimator.OnStart();

            // Animation 0 of the pet's Morpheme network is the default set at start. PlayAnimation
            // switches to animation 1 only for the victory idle.
            MorphemeNetworkComponent = GameObject.FindComponent<MorphemeComponent>(true);

            // Update Morpheme network
            if (MorphemeNetworkComponent != null) MorphemeNetworkComponent.SetCurrentAnimation(0);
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
            if (owner != null && new Game.Util.ApplicationRole(World).IsServerOrClientOffline)
            {
                owner.Health.DamageReceivedEvent += OwnerDamageReceived;
            }
        }

        protected override void SetIdle()
        {
            state = CharacterFollowerState.Idle;

            if (navQuery != null)
            {
                navQuery.Enabled = false;
            }
            if (particleController != null)
            {
                particleController.Enabled = false;
            }
            // After Victory, idle plays the victory animation (PlayAnimation selects it);
            // otherwise animation 0.
            MorphemeMessage message = MorphemeMessage.Idle;
            PlayAnimation(message);
        }

        protected override void SetRunning(CharacterFollowerState newState)
        {
            state = newState;

            if (navQuery != null)
            {
                navQuery.Enabled = true;
            }
            if (particleController != null)
            {
                particleController.Enabled = true;
            }

            MorphemeMessage message = MorphemeMessage.MOVE;
            PlayAnimation(message);
        }

        public override void Kill()
        {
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
            SetRunning(CharacterFollowerState.ComingCloser);
            SetIdle();
        }

        // Destroy the Pet when is time to relocate
        public void Destroy()
        {
            // These flags are set on every peer, but only the server (or the offline game) removes
            // the object.
            isDestroyed = true;
            state = CharacterFollowerState.Dying;
            if (new Game.Util.ApplicationRole(World).IsServerOrClientOffline) 
                GameObject.Destroy();
        }

        // Master way to show and hide the Pet
        public void SetVisible(bool visible)
        {
            // This queries the children on every call rather than using the cached meshes array.
            MeshComponent[] allMaterials = GameObject.GetComponentsInChildren<MeshComponent>().ToArray();

            Array.ForEach(allMaterials, x => x.Enabled = visible);
        }

        private void OwnerDamageReceived(object sender, DamageReceivedEventArgs e)
        {
            DealDamage(e.Amount, e.Inflictor, Damage.Type.AutoAttackMelee);
        }

        /// <summary>
        /// The pet takes that hit on its own health (when it has one), from the inflictor's side.
        /// </summary>
        private void DealDamage(float amount, GameObject inflictor, Damage.Type type)
        {
            HealthComponent health = GameObject.GetComponent<HealthComponent>();
            if (health == null)
                return;
            Vector3 source = inflictor != null ? inflictor.WorldPosition : GameObject.WorldPosition;
            Vector3 direction = GameObject.WorldPosition - source;
            health.ApplyDamage(new Damage(inflictor, null, null, amount, type, source, direction, Vector3.Zero, default(ElementalRelation)));
        }

        private void PlayAnimation(MorphemeMessage message)
        {
            // Animation messages go out only on the locally owned peer, and only after the
            // animator exists and the component has started.
            if (owner != null && owner.IsOwner && petAnimator != null && Started)
            {
                //Apparently, MorphemeNetworkComponent is null because the pet creation was by-passed
                if (MorphemeNetworkComponent == null) 
                {
                    MorphemeNetworkComponent = GameObject.FindComponent<MorphemeComponent>(true);
                }

                // Update Morpheme network
                if (MorphemeNetworkComponent != null)
                {
                    // Any message but the idle after a victory selects animation 0.
                    if (message == MorphemeMessage.Idle && isVictorious)
                    {
                        MorphemeNetworkComponent.SetCurrentAnimation(1); //Set Network Asset 1
                    }
                    else
                    {
                        MorphemeNetworkComponent.SetCurrentAnimation(0); //Set Network Asset 0
                    }
                }


                petAnimator.SendMorphemeMessage(message);
            }
        }
    }
}
