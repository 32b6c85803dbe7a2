/*
 * Adjusts a skill's numbers with skill-ups. ApplySkillUp gathers the component's own skill-ups,
 * then those of the abilities chosen by the outermost AbilitiesSelectorComponent up the parent
 * chain, then one per row of the "Abilities" database. It applies them to the sibling
 * SkillComponent, additive ones before multiplicative ones, after saving that component's values
 * so RevertSkillUp can restore them. A flag makes a repeated Apply or Revert a no-op, and Cleanup
 * reverts before clearing the state for reuse. The other public setters only print deprecation
 * warnings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    [Component("Skills/SkillUp")]
    class SkillUpComponent : Component, IRecyclableCharacterComponent
    {
        private string tableName;
        private List<SkillUpData> skillUps;

        /// <summary>
        /// Returns the live list itself, which is null until set and again after Cleanup;
        /// ApplySkillUp copies it to an array before extending it, so additions from abilities or
        /// the database never land in this list.
        /// </summary>
        public List<SkillUpData> SkillUps { get { return skillUps; } }

        /// <summary>
        /// Assigning only prints a warning and the value is dropped.
        /// </summary>
        public string TableName
        {
            set { Console.WriteLine("WARNING: setting table name is deprecated"); }
        }


        /// <summary>
        /// Like the setters below it, Level only prints a warning; nothing is stored and _level is
        /// untouched.
        /// </summary>
        [TemplateIgnoreAttribute(true)]
        public int Level
        {
            set { Console.WriteLine("WARNING: using the level property in SkillUpComponent is deprecated, try using the property in SkillComponent"); }
        }

        [Browsable(false)]
        [TemplateIgnoreAttribute(true)]
        public float SkillUpDamageModifier
        {
            set { Console.WriteLine("WARNING: using SkillUpDamageModifier is deprecated, try using DamageMultiplier in Skill.cs"); }
        }

        [Browsable(false)]
        [TemplateIgnoreAttribute(true)]
        public float SkillUpHealModifier
        {
            set { Console.WriteLine("WARNING: using SkillUpHealModifier is deprecated, try using HealMultiplier in Skill.cs"); }
        }
        [Browsable(false)]
        [TemplateIgnoreAttribute(true)]
        public float SkillUpShieldModifier
        {
            set { Console.WriteLine("WARNING: using SkillUpShieldModifier is deprecated, try using ShieldMultiplier in Skill.cs"); }
        }

        private int _level;
        private float modifiedDamageMultiplier;
        private float modifiedHealMultiplier;
        private float modifiedShieldMultiplier;
        private bool skillUpsApplied;
        private Ixtarex.Engine.Database database;
        private SkillComponent modifiedSkillComponent;
        private float originalCooldown;
        private float originalRange;
        private float originalDamageMultiplier;
        private float originalHealMultiplier;
        private float originalShieldMultiplier;
        private float originalVfxDurationMultiplier;
        private float originalWalkDistanceMultiplier;

        public void ApplySkillUp()
        {
            // A second call does nothing until RevertSkillUp or Cleanup clears the flag; otherwise
            // the skill-ups would stack on already modified values and the saved originals would
            // be overwritten with modified ones.
            if (skillUpsApplied)
            {
                return;
            }

            // Null skill-ups become an empty array, so the combining steps below always have an
            // array to extend.
            SkillUpData[] skillUpList = skillUps == null ? new SkillUpData[] {} : skillUps.ToArray();

            AbilitiesComponent abilities = null;
            GameObject currentGameObject = GameObject;

            // Walks from this object to the root, overwriting abilities at each selector found, so
            // the outermost selector wins; if its selectedAbilities is not an AbilitiesComponent,
            // abilities ends as null even when a nearer selector had one.
            while (currentGameObject != null)
            {
                AbilitiesSelectorComponent abilitiesSelector = currentGameObject.GetComponent<AbilitiesSelectorComponent>();
                if (abilitiesSelector != null)
                    abilities = abilitiesSelector.selectedAbilities as AbilitiesComponent;

                currentGameObject = currentGameObject.Parent;
            }


            if (abilities != null)
            {
                // table must be an AbilityTableScriptable or null, because the cast throws on any
                // other type; a null table leaves the list unchanged.
                AbilityTableScriptable abilityBonusTable = (AbilityTableScriptable)abilities.table;
                skillUpList = abilities.ReadSkillups(abilityBonusTable, skillUpList);
            }

            // The "Abilities" database is read at most once per application; RevertSkillUp and
            // Cleanup clear it for the next one.
            if (database == null)
            {
                Database abilitiesDatabase = Database.Get("Abilities");
                if (abilitiesDatabase != null)
                {
                    skillUpList = AbilitiesComponent.ReadSkillups(abilitiesDatabase, skillUpList);
                    database = abilitiesDatabase;
                }
            }

            // Values are saved before either ModifySkillValues pass, so RevertSkillUp puts back
            // the unmodified numbers; with no SkillComponent nothing is saved and a revert
            // restores nothing.
            modifiedSkillComponent = GameObject.GetComponent<SkillComponent>();
            if (modifiedSkillComponent != null)
            {
                originalCooldown = modifiedSkillComponent.Cooldown;
                originalRange = modifiedSkillComponent.Range;
                originalDamageMultiplier = modifiedSkillComponent.DamageMultiplier;
                originalHealMultiplier = modifiedSkillComponent.HealMultiplier;
                originalShieldMultiplier = modifiedSkillComponent.ShieldMultiplier;
                originalVfxDurationMultiplier = modifiedSkillComponent.VFXDurationMultiplier;
                originalWalkDistanceMultiplier = modifiedSkillComponent.WalkDistanceMultiplier;
            }

            // Additive skill-ups run first, then multiplicative ones act on the result. Example:
            // Cooldown 10, an additive skill-up of 2 and a multi one of 0.5 give (10 + 2) * 0.5 =
            // 6, not 10 * 0.5 + 2 = 7. Within each pass the order is own skill-ups, then the
            // table's, then the database rows.
            ModifySkillValues(skillUpList.Where(skillUp => (!skillUp.IsMulti)), delegate (float x, SkillUpData y)
                              {
                                  return x + y.Amount;
                              }
                             );
            ModifySkillValues(skillUpList.Where(skillUp => skillUp.IsMulti), delegate (float x, SkillUpData y)
                              {
                                  return x * y.Amount;
                              }
                             );

            // Set only after both passes, so RevertSkillUp knows there are saved values to put
            // back.
            skillUpsApplied = true;
        }

        /// <summary>
        /// Restores the SkillComponent values saved before ApplySkillUp and clears the applied flag,
        /// so a later ApplySkillUp starts again from those values.
        /// </summary>
        public void RevertSkillUp()
        {
            if (!skillUpsApplied)
            {
                return;
            }

            if (modifiedSkillComponent != null)
            {
                modifiedSkillComponent.Cooldown = originalCooldown;
                modifiedSkillComponent.Range = originalRange;
                modifiedSkillComponent.DamageMultiplier = originalDamageMultiplier;
                modifiedSkillComponent.HealMultiplier = originalHealMultiplier;
                modifiedSkillComponent.ShieldMultiplier = originalShieldMultiplier;
                modifiedSkillComponent.VFXDurationMultiplier = originalVfxDurationMultiplier;
                modifiedSkillComponent.WalkDistanceMultiplier = originalWalkDistanceMultiplier;
                modifiedSkillComponent = null;
            }

            database = null;
            skillUpsApplied = false;
        }

        /// <summary>
        /// Applies each skill-up to the SkillComponent field picked by its SkillUpType: the current
        /// value and the skill-up go to modificationFunction and its result is stored. Types not
        /// listed in the switch are ignored, and the SkillComponent is looked up again for every
        /// skill-up.
        /// </summary>
        private void ModifySkillValues(IEnumerable<SkillUpData> skillUpsToUse, Func<float, SkillUpData, float> modificationFunction)
        {
            foreach (var skillUp in skillUpsToUse)
            {
                var skillComponent = GameObject.GetComponent<SkillComponent>();
                switch (skillUp.SkillUpType)
                {
                    case SkillUpData.SkillUpTypes.IncreaseSkillCooldown:
                        skillComponent.Cooldown = modificationFunction(skillComponent.Cooldown, skillUp);
                        break;

                    case SkillUpData.SkillUpTypes.IncreaseSkillDamageRange:
                        skillComponent.Range = modificationFunction(skillComponent.Range, skillUp);
                        break;

                    case SkillUpData.SkillUpTypes.IncreaseSkillDamage:
                        skillComponent.DamageMultiplier = modificationFunction(skillComponent.DamageMultiplier, skillUp);
                        break;

                    case SkillUpData.SkillUpTypes.IncreaseSkillHeal:
                        skillComponent.HealMultiplier = modificationFunction(skillComponent.HealMultiplier, skillUp);
                        break;

                    case SkillUpData.SkillUpTypes.IncreaseSkillShield:
                        skillComponent.ShieldMultiplier = modificationFunction(skillComponent.ShieldMultiplier, skillUp);
                        break;

                    case SkillUpData.SkillUpTypes.IncreaseVFXDuration:
                        skillComponent.VFXDurationMultiplier = modificationFunction(skillComponent.VFXDurationMultiplier, skillUp);
                        break;

                    case SkillUpData.SkillUpTypes.IncreaseMovementDistance:
                        skillComponent.WalkDistanceMultiplier = modificationFunction(skillComponent.WalkDistanceMultiplier, skillUp);
                        break;
                }
            }
        }

        void IRecyclableCharacterComponent.FinishInitialize()
        {
        }

        /// <summary>
        /// Resets state for reuse. The SkillComponent values changed by ApplySkillUp are restored
        /// first.
        /// </summary>
        void IRecyclableCharacterComponent.Cleanup()
        {
            // Must come first, because RevertSkillUp needs skillUpsApplied still set, and the
            // lines below clear it.
            RevertSkillUp();
            skillUps = null;
            // A reused component starts again at level 1 with its modified multipliers at zero.
            _level = 1;
            modifiedDamageMultiplier = 0;
            modifiedHealMultiplier = 0;
            modifiedShieldMultiplier = 0;
            skillUpsApplied = false;
            database = null;
        }
    }

    /// <summary>
    /// Chooses an object's abilities: selectedAbilities (template-set) is the abilities component
    /// picked for it. SkillUpComponent takes the outermost selector up the object's parents.
    /// </summary>
    [Component("Skills/AbilitiesSelector")]
    public class AbilitiesSelectorComponent : Component
    {
        public Component selectedAbilities { get; set; }
    }

    /// <summary>
    /// A set of abilities: its table (template-set) holds the skill-ups they give.
    /// </summary>
    [Component("Skills/Abilities")]
    public class AbilitiesComponent : Component
    {
        public object table { get; set; }

        /// <summary>
        /// The skill-ups given, followed by the table's.
        /// </summary>
        public SkillUpData[] ReadSkillups(AbilityTableScriptable abilityTable, SkillUpData[] skillUps)
        {
            // Returns the given array itself when there is no table or the table has no list.
            if (abilityTable == null || abilityTable.SkillUps == null)
                return skillUps;
            // Concat keeps order: given skill-ups first, then the table's, so [a] and a table of
            // [b, c] give [a, b, c].
            return skillUps.Concat(abilityTable.SkillUps).ToArray();
        }

        /// <summary>
        /// The skill-ups given, followed by one for each row of the abilities database.
        /// </summary>
        public static SkillUpData[] ReadSkillups(Database abilitiesDatabase, SkillUpData[] skillUps)
        {
            // Starts from a copy of the given skill-ups and appends one SkillUpData built from
            // each database row, in row order; a database with zero rows returns just the copy.
            List<SkillUpData> read = new List<SkillUpData>(skillUps);
            for (int row = 0; row < abilitiesDatabase.RowCount; ++row)
                read.Add(new SkillUpData(abilitiesDatabase, row));
            return read.ToArray();
        }
    }

    /// <summary>
    /// An abilities table: the skill-ups it gives (template-set).
    /// </summary>
    public class AbilityTableScriptable
    {
        /// <summary>
        /// Starts empty rather than null, so a table nobody filled contributes nothing.
        /// </summary>
        public List<SkillUpData> SkillUps { get; set; } = new List<SkillUpData>();
    }
}
