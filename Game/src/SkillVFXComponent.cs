/*
 * Chooses and prepares the effect that a skill's VFX applier plays. OnStart finds the skill on the
 * parent, the target selector and the nearest character, may destroy a PlayerOnly effect in
 * multiplayer, and picks the template from the character's awakened selector or the skill's impact
 * VFX before handing over to the base applier. SelectUsedVFXs replaces the effect paths from the
 * "Skill VFX" database, trying the global, then per-caster, then per-skill substitution tables
 * before falling back to the applier's own paths. PrePool and SetupVFX both use the selector's
 * target, one for a pre-pool condition and the other for the spawned effect's trigger.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    [Scriptable]
    [Component("Skills/VFX")]
    class SkillVFXComponent : VFXApplierComponent, ISkillEffect
    {
        /// <summary>
        /// NotOnLowEnd disables the applier on low-end devices in SetupVFX, PlayerOnly needs a main
        /// camera and destroys the effect's object in multiplayer, and AlwaysNecessary changes
        /// nothing.
        /// </summary>
        public enum VFXPerformanceCategory
        {
            AlwaysNecessary,
            NotOnLowEnd,
            PlayerOnly,
        }

        /// <summary>
        /// Template used when element selection finds no usable impact VFX; it is read only when
        /// UseAutomaticTemplateSelectionByElement is on.
        /// </summary>
        [FileName(".tx", "*.*"), VisibleIf("UseAutomaticTemplateSelectionByElement")]
        public string MissingVFXPath { set => missingVFXTemplate = value; }

        public bool UseAutomaticTemplateSelectionByElement { set => useAutomaticTemplateSelectionByElement = value; }

        public bool UseAutomaticAwakenedTemplateSelection { set => useAutomaticAwakenedTemplateSelection = value; }

        public VFXPerformanceCategory PerformanceCategory { set => performanceCategory = value; }

        /// <summary>
        /// An expression evaluated in PrePool; a blank string means no pre-pool.
        /// </summary>
        public string PrePoolConditionString { set => prePoolConditionString = value; }

        string missingVFXTemplate;
        bool useAutomaticTemplateSelectionByElement = false;
        bool useAutomaticAwakenedTemplateSelection = false;
        SkillVFXComponent.VFXPerformanceCategory performanceCategory = VFXPerformanceCategory.AlwaysNecessary;
        string prePoolConditionString;

        protected override GameObject Applier
        {
            get
            {
                // Effects are applied from this object itself.
                return GameObject;
            }
        }

        SkillComponent skill;
        TopDownCameraComponent mainCamera;

        // The skill's target selector, the character whose properties are observed, and the
        // effect paths: as selected, and as the applier's own before any substitution.
        SelectorComponent selector;
        CharacterComponent character;
        List<string> selectedVFXs;

        /// <summary>
        /// The applier's own effect paths, before any substitution.
        /// </summary>
        List<string> originalVFXs
        {
            get { return UsedRandomVFXPaths; }
        }

        /// <summary>
        /// The effect template this applier plays (the applier's used path).
        /// </summary>
        string vfxTemplate
        {
            get { return UsedVFXPath; }
            set { UsedVFXPath = value; }
        }

        /// <summary>
        /// Where this effect's object stands in the level, for the log.
        /// </summary>
        string gameObjectAssetPath
        {
            get { return GameObject.Path; }
        }
        float multiplayerVFXMaxCameraDistance = 9f;

        public override void OnStart()
        {
            // Expects the SkillComponent on the parent, because element selection, PrePool and
            // SelectUsedVFXs all dereference skill.
            skill = GameObject.Parent.GetComponent<SkillComponent>();

            selector = GameObject.GetComponent<SelectorComponent>();

            var templateComponent = GameObject.GetNearestComponent<CharacterComponent>();
            if (templateComponent != null)
            {
                // This local hides the character field, which only AddObservedProperties sets, so
                // OnStop unsubscribes only when one of the selection paths that observe the
                // character ran.
                CharacterComponent character = templateComponent;
                if (character != null)
                {
                    if (performanceCategory == VFXPerformanceCategory.PlayerOnly)
                    {
                        // First throws when there is no main top-down camera under the world root,
                        // so PlayerOnly effects need one.
                        mainCamera = World.Root.GetComponentsInChildren<TopDownCameraComponent>().First(topDownCamera => topDownCamera.MainTopDownCamera);

                        // On a multiplayer server or client a PlayerOnly effect destroys its
                        // object, and the template selection below still runs.
                        if (new Game.Util.ApplicationRole(World).IsServerOrClientMultiplayer)
                        {
                            GameObject.Destroy();
                        }
                    }

                    // The awakened selector takes priority. This path calls base.OnStart
                    // and returns.
                    if (!String.IsNullOrWhiteSpace(character.SelectedAwakenedSelector) && useAutomaticAwakenedTemplateSelection)
                    {
                        vfxTemplate = character.SelectedAwakenedSelector;
                        // Subscribing lets a later change of the awakened selector swap the
                        // template while the effect is alive.
                        AddObservedProperties(character);
                        base.OnStart();
                        return;
                    }


                    // The skill's impact VFX becomes the template, except for paths starting with
                    // "/Characters/Mop", which get the missing template instead.
                    if (useAutomaticTemplateSelectionByElement && !String.IsNullOrEmpty(skill.impactVFXType))
                    {
                        if (skill.impactVFXType.StartsWith("/Characters/Mop"))
                            vfxTemplate = missingVFXTemplate;
                        else
                            vfxTemplate = skill.impactVFXType;
                        AddObservedProperties(character);
                    }

                    else if (useAutomaticTemplateSelectionByElement)
                    {
                        // With no impact VFX it warns with both object paths and falls back to the
                        // missing template without observing the character.
                        Log.Warning(string.Format("The VFX {0} on the skill {1} is set to auto select it's template but the skill doesn't have an impact VFX, we're marking it as missing", gameObjectAssetPath, skill.GameObject.Path));
                        vfxTemplate = missingVFXTemplate;
                    }
                }
            }

            // Reached when no character is found or the awakened path is not taken; the template
            // keeps its value unless a branch above changed it.
            base.OnStart();
        }

        public override void OnStop()
        {
            if (character != null)
            {
                character.PropertyChanged -= CharacterPropertyChanged;
            }

            base.OnStop();
        }

        protected override void PrePool()
        {
            // A blank or whitespace-only string counts as no condition, and then nothing is
            // evaluated.
            string prePoolCondition = string.IsNullOrWhiteSpace(prePoolConditionString) ? null : prePoolConditionString;

            var runner = new Eval();

            var evaluationContext = new Dictionary<string, object>();

            // The expression can use two symbols: Self is the skill's owner and Target is the
            // selector's current target. The handler leaves any other name unresolved.
            evaluationContext["Self"] = skill.SkillOwner;
            evaluationContext["Target"] = selector.Target;

            runner.ProcessSymbol += (sender, e) =>
            {
                object value;
                if (evaluationContext.TryGetValue(e.Name, out value))
                {
                    e.Result = value;
                    e.Status = SymbolStatus.OK;
                }
            };
            // Only a result that is exactly the boolean true sets the flag; false, a non-boolean
            // value or null leave it as it was.
            if (prePoolCondition != null &&
                runner.Evaluate(prePoolCondition) as bool? == true)
            {
                VfxTriggerComponent.prePool = true;
            }
        }

        protected override void SetupVFX(GameObject vfx)
        {
            // Reuses a trigger already on the spawned effect or adds one, then points it at the
            // current target.
            VfxTriggerComponent trigger = vfx.GetComponent<VfxTriggerComponent>() ?? vfx.AddComponent<VfxTriggerComponent>();
            trigger.target = selector.Target;

            // On low-end devices a NotOnLowEnd applier disables itself, but base.SetupVFX still
            // runs for this effect.
            if (performanceCategory == VFXPerformanceCategory.NotOnLowEnd && TagLODComponent.MasterLevel == TagLODComponent.DeviceLevel.LowEnd)
            {
                Enabled = false;
            }

            base.SetupVFX(vfx);
        }

        protected override void SelectUsedVFXs()
        {
            Database.Table globalSettings = SkillVFXTable("Global Substitution");
            // With a null key every row of Global Substitution counts, so any non-empty Asset Path
            // there replaces the effects of every skill.
            selectedVFXs = globalSettings == null ? new List<string>() : new List<string>(ColumnOf(globalSettings, "Asset Path", null));

            if (selectedVFXs.Count == 0)
            {
                Database.Table vfxSettingsTable = SkillVFXTable("Skill VFX");
                Database.Table generalSubstitution = SkillVFXTable("General Substitution");

                // General Substitution rows are matched by their first cell against the caster's
                // path, and Skill Substitution rows against the skill's own path; each table is
                // tried only if the one before gave nothing.
                selectedVFXs = generalSubstitution == null ? new List<string>() : new List<string>(ColumnOf(generalSubstitution, "Asset Path", skill.SkillOwner.Path));

                if (selectedVFXs.Count == 0)
                {
                    Database.Table skillSubstitution = SkillVFXTable("Skill Substitution");

                    selectedVFXs = skillSubstitution == null ? new List<string>() : new List<string>(ColumnOf(skillSubstitution, "Asset Path", skill.GameObject.Path));
                }
            }
            // When no substitution is found, the applier's own paths are used.
            if (selectedVFXs.Count == 0)
                selectedVFXs = originalVFXs;
        }

        /// <summary>
        /// The table of that name in the "Skill VFX" database (the shared database loaded under
        /// that name); null when either is missing.
        /// </summary>
        static Database.Table SkillVFXTable(string name)
        {
            Database database = Database.Get("Skill VFX");
            Database.Table table;
            return database != null && database.Tables.TryGetValue(name, out table) ? table : null;
        }

        /// <summary>
        /// The cells of the column in the table's rows, as text; with a key, only the rows whose
        /// first cell is that key (the rows of that caster or skill).
        /// </summary>
        static IEnumerable<string> ColumnOf(Database.Table table, string column, string key)
        {
            // A table without the column gives nothing. Example: Fields [Key, Asset Path] and a
            // row [/Hero, fx.tx] with key /Hero give index 1 and yield fx.tx. Rows too short to
            // reach the column, and cells that are empty or not text, are dropped.
            int index = Array.IndexOf(table.Fields, column);
            if (index < 0)
                return Enumerable.Empty<string>();
            // ToList runs the query at once, so the rows are read now and not when the result is
            // enumerated.
            return table.Rows
                .Where(row => key == null || (row.Length > 0 && row[0] as string == key))
                .Select(row => row.Length > index ? row[index] as string : null)
                .Where(path => !string.IsNullOrEmpty(path))
                .ToList();
        }

        /// <summary>
        /// Keeps the character whose properties this effect follows and listens to their changes.
        /// </summary>
        void AddObservedProperties(CharacterComponent observed)
        {
            // Kept in the field so OnStop can unsubscribe.
            character = observed;
            character.PropertyChanged += CharacterPropertyChanged;
        }

        void CharacterPropertyChanged(Component sender, string propertyName)
        {
            // Any property change re-reads the awakened selector; when it becomes blank, the
            // template keeps its last value.
            if (!string.IsNullOrWhiteSpace(character.SelectedAwakenedSelector) && useAutomaticAwakenedTemplateSelection)
            {
                vfxTemplate = character.SelectedAwakenedSelector;
            }
        }
    }
}
