/*
 * Applies an outfit to a character by recording its id and level. Outside MOBA mode, it also reads
 * the outfit's stat changes and skill upgrades from outfit data and registers itself with the
 * character's stats as a pre-combat stat modifier. The stat changes are exposed through
 * IStatModifier.ModifiedStats. After a revive, StatModifierChanged is raised when a move-damage
 * stat is among them and the stat bonus flag is set. PlayOutfitVFX separately enables the child
 * effect objects tagged with the current outfit id.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Ixtarex.Templates;

namespace Game
{
    internal class CharacterOutfitComponent : Component, IStatModifier, IFastAccess
    {
        private string outfitID;
        private int outfitLevel;
        private bool useStatBonus;

        public event EventHandler StatModifierChanged;

        System.Collections.Generic.IEnumerable<StatValue> IStatModifier.ModifiedStats
        {
            // This is null only when the outfit data returned no dictionary; before any outfit is
            // applied, the empty dictionary from OnCreate yields an empty sequence.
            get { return modifiedStats != null ? modifiedStats.Values : null; }
        }

        private CharacterComponent character;
        private Dictionary<Stats.Type, StatValue> modifiedStats;

        [TemplateIgnore]
        public string OutfitID
        {
            set
            {
                outfitID = value;
            }
        }

        [TemplateIgnore]
        public int OutfitLevel
        {
            set
            {
                outfitLevel = value;
            }
        }

        [TemplateIgnore]
        public bool UseStatBonus
        {
            set
            {
                useStatBonus = value;
            }
        }

        private OutfitDataComponent _outfitDataComponent = null;
        private OutfitDataComponent outfitDataComponent
        {
            get
            {
                // The game definition's outfit data is preferred, with this game object's as the
                // fallback; a found component is cached, while a miss is looked up again on the
                // next read.
                if (_outfitDataComponent == null)
                {
                    _outfitDataComponent = GameApplication.Instance.GameDefinition.GetComponent<OutfitDataComponent>(true);
                    _outfitDataComponent = (_outfitDataComponent != null) ? _outfitDataComponent : GameObject.GetComponent<OutfitDataComponent>();
                }
                return _outfitDataComponent;
            }
        }

        protected override void OnCreate()
        {
            modifiedStats = new Dictionary<Stats.Type, StatValue>();
        }

        protected override void OnDestroy()
        {
            // This undoes the revive subscription made by a non-MOBA ApplyOutfit.
            if (character != null)
                character.ReviveEvent -= CharacterReviveEvent;
        }

        public void ApplyOutfit(string outfitID, int outfitLevel, bool isMOBA)
        {
            this.outfitID = outfitID;
            this.outfitLevel = outfitLevel;
            // In MOBA mode no stats, skill overrides or revive handling are applied, and the stat
            // bonus is turned off, so the revive handler returns at once.
            if (!isMOBA)
            {
                //Apply Stat
                character = GameObject.GetComponent<CharacterComponent>();
                character.ReviveEvent += CharacterReviveEvent;
                // Init runs before any stats or upgrades are read from the data.
                outfitDataComponent.Init();
				
                // The data's dictionary replaces the empty one made in OnCreate.
                modifiedStats = outfitDataComponent.GetStatsModified (outfitID, outfitLevel);
                // The character's stats take the outfit's in before combat, as its gear's.
                GameObject.GetComponent<StatsComponent>()?.AddStatModifier(CalculatedStatLevel.PreCombat, this);

                OutfitUpData outfitUp = outfitDataComponent.GetDataOutfitUpgrades(outfitID, outfitLevel);

                // Skill overrides apply only when the data has upgrade data for this id and level.
                if(outfitUp != null)
                    ApplyAllSkillsOverrides(outfitUp);
            }
            else
            {
                useStatBonus = false;
            }
        }

        private void ApplyAllSkillsOverrides(OutfitUpData outfitUp)
        {
            //Apply Skill Override
            var characterSkills = GameObject.GetComponentsInChildren<SkillComponent>();
            foreach (var skill in characterSkills)
            {
                // Skills owned by another object (a skill container) are left untouched.
                if (skill.SkillOwner != GameObject)
                    continue;

                // Matched by exact skill id. A match requires a SkillOverrideComponent on the
                // skill's owner.
                List<SkillOverrideComponent.SkillOverride> skillOverride = null;
                if (outfitUp.Overrides != null && outfitUp.Overrides.TryGetValue(skill.SkillID, out skillOverride))
                {
                    skill.SkillOwner.GetComponent<SkillOverrideComponent>().ApplySkillOverrides(skillOverride);
                }
            }
        }
        #region EventHandler

        void CharacterReviveEvent(object sender, EventArgs e)
        {
            // The flag is only set through UseStatBonus, and a MOBA ApplyOutfit clears it.
            if (useStatBonus == false) return;

            //Apply move Damage stats once after revive (because we remove them on death)
            if (modifiedStats.ContainsKey(Stats.Type.MoveDamage) && StatModifierChanged != null)
                StatModifierChanged(this, new EventArgs());
        }

        #endregion

        public void PlayOutfitVFX()
        {
            var outfitVFX = GameObject.GetComponentsInChildren<OutfitVFXComponent>(true);

            foreach (var i in outfitVFX)
            {
                // Matching effects are enabled and the others are left as they are, so this never
                // switches off effects that were enabled before.
                if (i.OutfitID.Equals(outfitID))
                {
                    i.GameObject.Enabled = true;
                }
            }
        }

		#region Fast Access
		[Ixtarex.Aspects.FastAccessMethodAttribute()]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch(token)
			{
			}
		}
		#endregion
    }
}
