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
        public enum VFXPerformanceCategory
        {
            AlwaysNecessary,
            NotOnLowEnd,
            PlayerOnly,
        }

        [FileName(".tx", "*.*"), VisibleIf("UseAutomaticTemplateSelectionByElement")]
        public string MissingVFXPath { set => missingVFXTemplate = value; }

        public bool UseAutomaticTemplateSelectionByElement { set => useAutomaticTemplateSelectionByElement = value; }

        public bool UseAutomaticAwakenedTemplateSelection { set => useAutomaticAwakenedTemplateSelection = value; }

        public VFXPerformanceCategory PerformanceCategory { set => performanceCategory = value; }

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
                return GameObject;
            }
        }

        SkillComponent skill;
        TopDownCameraComponent mainCamera;
        float multiplayerVFXMaxCameraDistance = 9f;

        public override void OnStart()
        {
            skill = GameObject.Parent.GetComponent<SkillComponent>();

            selector = GameObject.GetComponent<SelectorComponent>();

            var templateComponent = GameObject.GetComponent<TemplateComponent>();
            if (templateComponent != null)
            {
                CharacterComponent character = templateComponent.As<CharacterComponent>().character;
                if (character != null)
                {
                    if (performanceCategory == VFXPerformanceCategory.PlayerOnly)
                    {
                        // First throws if the world has no main TopDownCameraComponent.
                        mainCamera = GameObject.GetWorldGameObject().GetComponentsInDescendants<TopDownCameraComponent>().First(topDownCamera => topDownCamera.IsMainCamera);

                        // In multiplayer, player-only effects are destroyed, but this method keeps
                        // running afterwards.
                        if (mainCamera.IsInMultiplayerMode)
                        {
                            GameObject.Destroy();
                        }
                    }

                    // The awakened selector takes priority. This path returns before base.OnStart
                    // is called.
                    if (!String.IsNullOrWhiteSpace(character.SelectedAwakenedSelector) && useAutomaticAwakenedTemplateSelection)
                    {
                        vfxTemplate = character.SelectedAwakenedSelector;
                        return;
                    }


                    if (useAutomaticTemplateSelectionByElement && !String.IsNullOrEmpty(skill.impactVFXType))
                    {
                        // Impact types under this path use the missing-VFX template instead.
                        if (skill.impactVFXType.StartsWith("/Characters/Mop"))
                            vfxTemplate = missingVFXTemplate;
                        else
                            vfxTemplate = skill.impactVFXType;
                        AddObservedProperties(character);
                    }

                    else if (useAutomaticTemplateSelectionByElement)
                    {
                        Logger.Warning("The VFX {0} on the skill {1} is set to auto select it's template but the skill doesn't have an impact VFX, we're marking it as missing", gameObjectAssetPath, skill.AssetPath);
                        vfxTemplate = missingVFXTemplate;
                    }
                }
            }

            base.OnStart();
        }

        /// <summary>
        /// Removes CharacterPropertyChanged from the character's PropertyChanged event.
        /// </summary>
        public override void OnStop()
        {
            if (character != null)
            {
                character.PropertyChanged -= CharacterPropertyChanged;
            }

            base.OnStop();
        }

        /// <summary>
        /// Sets TriggerComponent.prePool only when the condition parses and evaluates to true;
        /// nothing here ever resets it to false. Self is the skill caster, and Target is the
        /// selector's target.
        /// </summary>
        protected override void PrePool()
        {
            BooleanExpression prePoolCondition = BooleanExpression.Parse(prePoolConditionString);

            var runner = new RunAllEvaluator();

            var evaluationContext = new EvaluationContext();

            evaluationContext.SetVariable("Self", skill.SkillOwner);
            evaluationContext.SetVariable("Target", selector.Target);

            if (prePoolCondition != null &&
                runner.Evaluate(prePoolCondition, evaluationContext).As<bool>() == true)
            {
                TriggerComponent.prePool = true;
            }
        }

        protected override void SetupVFX(GameObject vfx)
        {
            TriggerComponent trigger = vfx.GetOrAddComponent<TriggerComponent>();
            trigger.target = selector.Target;

            // On low-spec devices, NotOnLowEnd effects are disabled before the base setup runs.
            if (performanceCategory == VFXPerformanceCategory.NotOnLowEnd && CarbonUtil.IsLowSpecDevice())
            {
                isEnabled = false;
            }

            base.SetupVFX(vfx);
        }

        /// <summary>
        /// The first non-empty source wins: the global substitution, then the caster's
        /// substitution, then the skill's substitution, and finally originalVFXs.
        /// </summary>
        protected override void SelectUsedVFXs()
        {
            DBTable globalSettings = Database.Get("Skill VFX").GetTable("Global Substitution");
            selectedVFXs = globalSettings == null ? new List<string>() : new List<string>(globalSettings.GetColumn("Asset Path"));

            if (selectedVFXs.Count == 0)
            {
                DBTable vfxSettingsTable = Database.Get("Skill VFX").GetTable();
                DBTable generalSubstitution = vfxSettingsTable.GetForeignTable("General Substitution", skill.SkillOwner.AssetPath);

                selectedVFXs = generalSubstitution == null ? new List<string>() : new List<string>(generalSubstitution.GetColumn("Asset Path"));

                if (selectedVFXs.Count == 0)
                {
                    DBTable skillSubstitution = vfxSettingsTable.GetForeignTable("Skill Substitution", skill.AssetPath);

                    selectedVFXs = skillSubstitution == null ? new List<string>() : new List<string>(skillSubstitution.GetColumn("Asset Path"));
                }
            }
            if (selectedVFXs.Count == 0)
                selectedVFXs = originalVFXs;
        }

        /// <summary>
        /// Updates only when an awakened selector is set; clearing it leaves the last template in
        /// place.
        /// </summary>
        void CharacterPropertyChanged(Component sender, string propertyName)
        {
            if (!string.IsNullOrWhiteSpace(character.SelectedAwakenedSelector) && useAutomaticAwakenedTemplateSelection)
            {
                vfxTemplate = character.SelectedAwakenedSelector;
            }
        }
    }
}
