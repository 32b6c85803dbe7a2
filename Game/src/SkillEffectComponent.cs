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
        /// <summary>
        /// Logs a warning of the skill effect on its component's log.
        /// </summary>
        protected void LogWarning(string message, [System.Runtime.CompilerServices.CallerFilePath] string file = "", [System.Runtime.CompilerServices.CallerMemberName] string member = "", [System.Runtime.CompilerServices.CallerLineNumber] int line = 0) {
            Log.Warning(message, null, null, file, member, line);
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
        /// Each frame of the skill's targeting, the effect's own custom markers follow it.
        /// </summary>
        public virtual void OnTargetingUpdate() {
            foreach (CustomSkillTargetingMarkerComponent marker in GameObject.GetComponentsInChildren<CustomSkillTargetingMarkerComponent>()) {
                if (marker.IsActive) {
                    marker.OnPositionChanged();
                }
            }
        }

        /// <summary>
        /// The points of an effect's life from which the skill's sequence may go on (its paths).
        /// </summary>
        public enum SkillPathActions {
            All,
            OnFoeDeath,
            OnSkillDeactivated,
            OnCharacterTerminated,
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

        /// <summary>
        /// Raised when any skill finishes (sender and argument: the skill).
        /// </summary>
        public static event System.EventHandler<SkillComponent> AnySkillFinished;

        internal static void RaiseAnySkillFinished(SkillComponent skill) {
            AnySkillFinished?.Invoke(skill, skill);
        }

        /// <summary>
        /// Called by the skill when it finishes: the effect takes its skill-deactivated path.
        /// </summary>
        internal void ReleaseFromSkill() {
            PerformPath(SkillPathActions.OnSkillDeactivated);
        }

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

        AuthorityRole role;
        /// <summary>
        /// The side this effect is authored for (set by its template). Only an effect with no role
        /// is filtered by the application role on creation.
        /// </summary>
        public AuthorityRole Role {
            get { return role; }
            set { role = value; }
        }

        static HashSet<string> skillEffectTypeNames;

        protected override void OnCreate()
        {
            // Built once and shared by every instance. It holds the names of all concrete
            // ISkillEffect classes in the executing assembly.
            if (skillEffectTypeNames == null) {
                skillEffectTypeNames = new HashSet<string>(System.Reflection.Assembly.GetExecutingAssembly().GetTypes().Where(type => typeof(ISkillEffect).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract).Select(type => type.Name));
            }

            Character = GameObject.Root().GetComponent<CharacterComponent>();

            // A GameDatabase on the root wins. The game definition's is only used
            // when the root has none.
            gameDatabase = GameObject.Root().GetComponent<GameDatabase>(false);
            if (gameDatabase == null)
                gameDatabase = GameApplication.Instance.GameDefinition.GetComponent<GameDatabase>(true);

            GameObject ownerObject = GameObject.Root();

            ApplicationRole = new Game.Util.ApplicationRole(World);

            objectPrePool = ownerObject.GetComponent<ObjectPrePoolComponent>(false);
            {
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
                            components.AddRange(GameObject.GetComponents<SkillMovementComponent>());
                            // The list can include this component itself, since several of the
                            // listed types are skill effects.
                            for (int i = 0; i < components.Count; i++) {
                                GameObject.RemoveComponent(components[i]);
                            }
                        }
                    }
                    // On the client, an unowned effect may not finish on its own schedule: it
                    // removes itself.
                    if (applicationRole.IsClientMultiplayer) {
                        // not allow effects that started on client to finish on client on their own schedule
                            GameObject.RemoveComponent(this);
                    }
                }
            }

        }
    }
}
