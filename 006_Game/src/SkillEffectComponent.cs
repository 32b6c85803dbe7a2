using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Aspects;

namespace Game {
    /// <summary>
    /// Base for skill effects. On creation it resolves the character and database, then strips or
    /// destroys components that must not run in the current application role.
    /// </summary>
    public abstract class SkillEffectComponent : Component, ISkillEffect, ISkillTemplateConstantProvider {
        protected GameDatabase gameDatabase;

        CharacterComponent character;
        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public CharacterComponent Character {
            get { return character; }
            private set { character = value; }
        }
        public GameObject SkillOwner {
            // Prefers the skill's owner, and uses the root of this object only when there is
            // no skill or the skill has no owner.
            get { return skill != null && skill.SkillOwner != null ? skill.SkillOwner : GameObject.Root(); }
        }
        SkillComponent skill;
        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public SkillComponent Skill
        {
            get
            {
                return skill;
            }
            set
            {
                skill = value;
            }
        }
        string prePoolConditionString;

        /// <summary>
        /// Subclasses override this to hide PrePoolConditionString in the editor.
        /// </summary>
        protected virtual bool ShowPrePoolConditionString { get { return true; } }
        [VisibleIf("ShowPrePoolConditionString")]
        public string PrePoolConditionString {
            set {
                prePoolConditionString = value;
            }
        }
        
        public virtual bool EffectInProgress {
            get { return false;}
        }

        /// <summary>
        /// The points of an effect's life from which the skill's sequence may go on (its paths).
        /// </summary>
        public enum SkillPathActions {
            All,
            OnFoeDeath,
            OnSkillDeactivated,
        }

        public class SkillPathEventArgs : SkillEventArgs {
            public SkillPathActions Action { get; private set; }

            public SkillPathEventArgs(SkillPathActions action) {
                Action = action;
            }
        }

        /// <summary>
        /// Raised when the effect takes one of its paths; the skill's sequence listens to it.
        /// </summary>
        [Ixtarex.Sequences.Scriptable]
        public event System.EventHandler<SkillPathEventArgs> PathPerformed;

        protected void PerformPath(SkillPathActions action) {
            PathPerformed?.Invoke(this, new SkillPathEventArgs(action));
        }

        Game.Util.ApplicationRole applicationRole;
        [TemplateIgnore(true)]
        public Game.Util.ApplicationRole ApplicationRole {
            get { return applicationRole; }
            private set { applicationRole = value; }
        }
        ObjectPrePoolComponent objectPrePool;

        static HashSet<string> skillEffectTypeNames;

        protected override void OnCreate()
        {
            // Built once and shared by every instance. It holds the names of all concrete
            // ISkillEffect classes in the executing assembly.
            if (skillEffectTypeNames == null) {
                skillEffectTypeNames = new HashSet<string>(System.Reflection.Assembly.GetExecutingAssembly().GetTypes().Where(type => typeof(ISkillEffect).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract).Select(type => type.Name));
            }

            Character = GameObject.Root().GetComponent<CharacterComponent>();

            // A GameDatabase on the root wins. The shared one from CommonReferences is only used
            // when the root has none.
            gameDatabase = GameObject.Root().GetComponent<GameDatabase>(false);
            if (gameDatabase == null)
                gameDatabase = Game.Common.CommonReferences.Get<GameDatabase>("GameDatabase");

            GameObject ownerObject = GameObject.Root();

            //Fix sync with empty GameObjects (Move and Pop settings for example)
            if (this is SkillPopToObjectComponent) {
                SkillPopToObjectComponent popToObject = this as SkillPopToObjectComponent;
                if (popToObject.TargetObject == null) {
                    popToObject.TargetObject = Skill.SkillTarget;
                }

                if (popToObject.TargetObject != null && popToObject.TargetObject.GetComponent<NetworkMirrorComponent>(false) == null) {
                    popToObject.SettingsObject = null;
                }
            }

            if (Skill == null) {
                foreach (SkillComponent skillComponent in Skill.selfSkillsObjects) {
                    if (skillComponent != null)
                        if (skillComponent.skillName == "SkillThunderhead")
                            continue;
                    skillComponent.EffectInterrupt(skillComponent);
                }
            }
            else
                Skill.EffectInterrupt(Skill);

            ApplicationRole = new Game.Util.ApplicationRole(World);

            objectPrePool = ownerObject.GetComponent<ObjectPrePoolComponent>(false);
            // Only marks this client-only when a pre-pool exists and is not pre-pooling right now,
            // the app is the client, and there is either no condition or the condition is false.
            if (objectPrePool != null && !objectPrePool.IsPrePooling && applicationRole.IsClientMultiplayer &&
                (string.IsNullOrEmpty(prePoolConditionString) == true || ownerObject.GetComponent<ConditionsContainerComponent>().GetCondition(prePoolConditionString) == false)) {
                GameObject.SetExecuteFlags(ExecuteFlags.ClientOnly);
            } else
            if (UTLoadingScreenController.IsOn == true && this is SkillHealComponent == false){
               // do nothing on initial loading
            }
            else {
                // Role filtering only touches components that have no authority role.
                if (Role == AuthorityRole.None) {
                    if (applicationRole.IsMultiplayerServer) {
                        // This check compares the type name as a string, so renaming that class
                        // silently drops the exemption.
                        if (GetType().Name == "SkillMirrorEffectComponent") {
                            // do not regulate SkillMirror because it has both client and server components
                        }
                        else {
                            //destroy components on server
                            List<Component> components = new List<Component>();
                            components.AddRange(GameObject.GetComponents<SkillChargeGroupComponent>());
                            components.AddRange(GameObject.GetComponents<SkillSoundfxComponent>());
                            components.AddRange(GameObject.GetComponents<SkillCursorComponent>());
                            components.AddRange(GameObject.GetComponents<SkillAnimationComponent>());
                            components.AddRange(GameObject.GetComponents<SkillRigShakeComponent>());
                            components.AddRange(GameObject.GetComponents<SkillHighlightComponent>());
                            components.AddRange(GameObject.GetComponents<VisualEffectComponent>());
                            // The timed visual effect is kept only when the object has a
                            // TargetedAbilityComponent.
                            if (GameObject.GetComponent<TargetedAbilityComponent>() == null)
                                components.AddRange(GameObject.GetComponents<VisualTimedEffectComponent>());
                            components.AddRange(GameObject.GetComponents<SkillColoredParticlesEmitterComponent>());
                            components.AddRange(GameObject.GetComponents<SkillMovementComponent>());
                            components.AddRange(GameObject.GetComponents<SkillColouredPlaneComponent>());
                            components.AddRange(GameObject.GetComponents<SkillCreateAreaComponent>());
                            components.AddRange(GameObject.GetComponents<SkillTextComponent>());
                            components.AddRange(GameObject.GetComponents<HighlightComponent>());
                            components.AddRange(GameObject.GetComponents<VisualWeaponComponent>());
                            components.AddRange(GameObject.GetComponents<SkillCustomSoundFxComponent>());
                            components.AddRange(GameObject.GetComponents<SkillCastingFeedbackComponent>());
                            components.AddRange(GameObject.GetComponents<SkillTargetMarkComponent>());
                            components.AddRange(GameObject.GetComponents<SkillVFXExtComponent>());
                            components.AddRange(GameObject.GetComponents<TargetedAbilityComponent>());
                            components.AddRange(GameObject.GetComponents<ATargetedAbilityComponent>());
                            components.AddRange(GameObject.GetComponents<SkillCastFacingComponent>());
                            components.AddRange(GameObject.GetComponents<SkillChargeComponent>());
                            components.AddRange(GameObject.GetComponents<SkillEyeOfSauronEffectComponent>());
                            components.AddRange(GameObject.GetComponents<SkillVFXCurveComponent>());
                            components.AddRange(GameObject.GetComponents<SkillFootprintsEffectComponent>());
                            components.AddRange(GameObject.GetComponents<SkillWarChapterEffectComponent>());
                            components.AddRange(GameObject.GetComponents<SkillPetalEffectComponent>());
                            components.AddRange(GameObject.GetComponents<SkillCastMovementComponent>());
                            components.AddRange(GameObject.GetComponents<CreateObjectOverTimeComponent>());
                            components.AddRange(GameObject.GetComponents<SkillMovingEntityComponent>());
                            components.AddRange(GameObject.GetComponents<SkillTargetHighlightComponent>());
                            components.AddRange(GameObject.GetComponents<SkillTriggerEffectComponent>());
                            components.AddRange(GameObject.GetComponents<SkillVFXRotationSpeedComponent>());
                            components.AddRange(GameObject.GetComponents<SkillFreeformMovementEffectComponent>());
                            components.AddRange(GameObject.GetComponents<SkillCameraEffectComponent>());
                            components.AddRange(GameObject.GetComponents<SkillMovementEntityComponent>());
                            components.AddRange(GameObject.GetComponents<SkillCreateObjectComponent>());
                            components.AddRange(GameObject.GetComponents<GemWeaponFXSpawnerComponent>());
                            components.AddRange(GameObject.GetComponents<SkillCastingFeedbackMaterialComponent>());
                            components.AddRange(GameObject.GetComponents<SkillCastingFeedbackShaderComponent>());
                            components.AddRange(GameObject.GetComponents<SkillChainDamageComponent>());
                            // The list can include this component itself, since several of the
                            // listed types are skill effects.
                            for (int i = 0; i < components.Count; i++) {
                                GameObject.RemoveComponent(components[i]);
                            }
                        }
                    }
                    // On the client, an unowned effect may not finish on its own schedule. A
                    // moving entity loses only its first child, which must exist, and every other
                    // effect destroys itself.
                    if (applicationRole.IsClientMultiplayer) {
                        // not allow effects that started on client to finish on client on their own schedule
                        if (this is SkillMovingEntityComponent) {
                            GameObject spawnedObject = GameObject.Children.First();
                            spawnedObject.Destroy();
                        }
                        else
                            GameObject.RemoveComponent(this);
                    }
                }
            }


            // Runs after the role handling, so the global Unskillable flag removes filtered
            // effects in every role.
            if (GlobalSkillProperties.Instance.Unskillable == true && this is ISkillEffectFilteredOnUnskillableProperties) {
                GameObject.RemoveComponent(this);
            }

            // Applies only when both fix flags are on and the skill is locked. An effect created
            // while an external finish is in progress is removed before it starts.
            if(FixesInUpdate.EnqueueAutoStatureSkill == true && FixesInUpdate.SKILL_CAN_FINISH_BEFORE_ALL_EFFECTS_STARTED == true &&
                                                                                   GameObject.GetComponent<SkillComponent>().locked == true) {
                ExternalSkillEffectSyncing externalSync = GameObject.GetComponent<ExternalSkillEffectSyncing>();
                if(externalSync != null && externalSync.IsExternFinishing == true) {
                    GameObject.RemoveComponent(this);
                }
            }
        }
    }
}
