/*
 * Each frame, overrides the camera's bloom intensity and threshold while listed characters use
 * certain skills, then puts the baseline back. OnStart finds the BloomComponent on the root object
 * named "Camera" and records its starting values. OnUpdate walks the entry list, locates each
 * entry's character object and reads the TID of the skill it is applying. When that TID and the
 * entry's name both match a hard-coded pair, it writes the entry's values. Later checks in the
 * same iteration restore the starting values, so those resets beat the override. All entries write
 * one shared bloom component, so within a frame the last write wins, and OnDestroy restores the
 * baseline.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
    class CharacterCustomBloomComponent : Component
    {
        /// <summary>
        /// Entries set through bloomData; the setter keeps the list reference, and OnUpdate reads
        /// it in order each frame, so entry order decides which write to the shared bloom component
        /// comes last.
        /// </summary>
        private List<CharacterBloomData> bloomDataList;
        public List<CharacterBloomData> bloomData
        {
            set { bloomDataList = value; }
        }

        private string previousCharacter;
        private BloomComponent bloom;
        /// <summary>
        /// Bloom values read in OnStart; every reset path in OnUpdate and OnDestroy writes these
        /// back, so they must be captured before any override happens.
        /// </summary>
        private float startIntensity;
        private float startThreshold;

        public override void OnStart()
        {
            // The camera is looked up by name under the world root once; OnUpdate and OnDestroy
            // rely on bloom being set here.
            var cameraGo = World.Root.Find("Camera");
            bloom = cameraGo.GetComponent<BloomComponent>();

            startIntensity = bloom.Intensity;
            startThreshold = bloom.Threshold;

            base.OnStart();
        }

        public override void OnUpdate()
        {
            // The assets manager is fetched every frame and is used only for the CheckIfHasActive
            // test after the skill branches.
            var assetsManager = World.Root.Find("AssetsManager").GetComponent<AssetsManagerComponent>();

            for (int i = 0; i < bloomDataList.Count; i++)
            {
                var character = bloomDataList[i];
                // The path searched is the entry name plus "/root": an entry named "allies/reisen"
                // is looked up through the Name of a TName built from "allies/reisen/root".
                var characterGoNode = new TName(character.characterName + "/root");
                var characterGo = World.Root.Find(characterGoNode.Name);
                var characterStateComponent = characterGo.GetComponent<CharacterComponent>();
                // The skill read here comes from the object found at the root path, before any
                // child fallback below; a null CurrentlyApplyingSkill becomes default(TID) further
                // down.
                var currentSeq = characterStateComponent.SkillManager.CurrentlyApplyingSkill;
                var controller = characterGo.GetComponent<CharacterComponent>();

                // When the root object has no CharacterComponent, the fallback takes the first
                // direct child whose Name equals the full entry name; if none matches, characterGo
                // and controller stay unchanged. A replaced characterGo is what the level,
                // awakened, name and hit checks below read.
                if (controller == null)
                {
                    var child = bloomDataList[i].characterName;
                    for (int j = 0; j < characterGo.Children.Count(); j++)
                    {
                        var currentNode = characterGo.Children.ElementAtOrDefault(j);
                        if (currentNode == null)
                            break;
                        if (currentNode.Name == child)
                        {
                            characterGo = currentNode;
                            controller = characterGo.GetComponent<CharacterComponent>();
                            break;
                        }
                    }
                }

                // A null skill yields default(TID), so the TID tests below and CheckIfHasActive
                // still receive a value.
                var TID = currentSeq != null ? currentSeq.TID : default(TID);

                //heal
                if (TID == TID.Skill_4 || TID == TID.Skill_4_awakened || TID == TID.Skill_9 || TID == TID.Skill_13
                    || TID == TID.Skill_21 || TID == TID.Skill_21_awakened || TID == TID.Skill_28 || TID == TID.Skill_32)
                {
                    // Heal TIDs only override bloom for the two split-body entry names; other
                    // entries fall through to the later checks with bloom untouched.
                    if (character.characterName == "allies/thorr_splitbody" || character.characterName == "allies/thor_splitbody")
                    {
                        bloom.Intensity = character.bloomIntensity;
                        bloom.Threshold = character.bloomThreshold;
                    }
                }
                //burst impact
                else if (TID == TID.Skill_42 || TID == TID.Skill_42_awakened)
                {
                    // For the burst TIDs, each of the four listed names gets the same assignment
                    // from its own entry, so these branches differ only in which names qualify.
                    if (character.characterName == "allies/thorl_lightning_burst")
                    {
                        bloom.Intensity = character.bloomIntensity;
                        bloom.Threshold = character.bloomThreshold;
                    }
                    else if (character.characterName == "allies/thord_dark_burst")
                    {
                        bloom.Intensity = character.bloomIntensity;
                        bloom.Threshold = character.bloomThreshold;
                    }
                    else if (character.characterName == "allies/satori")
                    {
                        bloom.Intensity = character.bloomIntensity;
                        bloom.Threshold = character.bloomThreshold;
                    }
                    else if (character.characterName == "allies/flandre")
                    {
                        bloom.Intensity = character.bloomIntensity;
                        bloom.Threshold = character.bloomThreshold;
                    }
                }
                else
                {
                    // Any other TID is matched against the remaining groups; each group lists the
                    // entry names allowed to override, and the first group whose TIDs match ends
                    // the chain even if the name does not. Example: an entry "allies/reisen"
                    // applying Skill_17_HoT reaches the reisen branch and writes its own intensity
                    // and threshold.
                    if (TID == TID.Skill_16 || TID == TID.Skill_16_awakened || TID == TID.Skill_22)
                    {
                        if (character.characterName == "allies/yukari")
                        {
                            bloom.Intensity = character.bloomIntensity;
                            bloom.Threshold = character.bloomThreshold;
                        }
                    }
                    else if (TID == TID.Skill_60 || TID == TID.Skill_60_awakened)
                    {
                        if (character.characterName == "allies/thord" || character.characterName == "allies/thord_splitbody"
                            || character.characterName == "allies/thorl" || character.characterName == "allies/thorl_splitbody"
                            || character.characterName == "allies/dark_thor_light_splitbody" || character.characterName == "allies/dark_thor_dark_splitbody")
                        {
                            bloom.Intensity = character.bloomIntensity;
                            bloom.Threshold = character.bloomThreshold;
                        }
                    }
                    else if (TID == TID.Skill_4_VFX || TID == TID.Skill_21_VFX || TID == TID.Skill_60_VFX)
                    {
                        if (character.characterName == "allies/dark_thor_light" || character.characterName == "allies/dark_thor_dark")
                        {
                            bloom.Intensity = character.bloomIntensity;
                            bloom.Threshold = character.bloomThreshold;
                        }
                    }
                    else if (TID == TID.Take_Hit_VFX)
                    {
                        // Take_Hit_VFX is the one group here that lists both ally and foe names.
                        if (character.characterName == "allies/orin_crow"
                            || character.characterName == "foes/marisa_copy" || character.characterName == "foes/alice_copy"
                            || character.characterName == "allies/thorl" || character.characterName == "allies/thord"
                            || character.characterName == "allies/yukari")
                        {
                            bloom.Intensity = character.bloomIntensity;
                            bloom.Threshold = character.bloomThreshold;
                        }
                    }
                    else if (TID == TID.Skill_10_DoT || TID == TID.Skill_10_DoT_awakened || TID == TID.Skill_17_HoT || TID == TID.Skill_22_HoT || TID == TID.Skill_32_HoT)
                    {
                        if (character.characterName == "allies/reisen")
                        {
                            bloom.Intensity = character.bloomIntensity;
                            bloom.Threshold = character.bloomThreshold;
                        }
                    }
                    else if (TID == TID.Skill_65_VFX)
                    {
                        if (character.characterName == "allies/lurely")
                        {
                            bloom.Intensity = character.bloomIntensity;
                            bloom.Threshold = character.bloomThreshold;
                        }
                    }
                    else if (TID == TID.Skill_15_DoT)
                    {
                        if (character.characterName == "allies/orin_crow")
                        {
                            bloom.Intensity = character.bloomIntensity;
                            bloom.Threshold = character.bloomThreshold;
                        }
                    }
                    else if (TID == TID.Skill_52)
                    {
                        if (character.characterName == "allies/valentine")
                        {
                            bloom.Intensity = character.bloomIntensity;
                            bloom.Threshold = character.bloomThreshold;
                        }
                    }
                    else if (TID == TID.Skill_62 || TID == TID.Skill_63)
                    {
                        if (character.characterName == "allies/clown_piece")
                        {
                            bloom.Intensity = character.bloomIntensity;
                            bloom.Threshold = character.bloomThreshold;
                        }
                    }
                    else if (TID == TID.Skill_8 || TID == TID.Skill_8_DoT)
                    {
                        if (character.characterName == "allies/star_sapphire")
                        {
                            bloom.Intensity = character.bloomIntensity;
                            bloom.Threshold = character.bloomThreshold;
                        }
                    }
                    else if (TID == TID.Skill_23_awakened)
                    {
                        if (character.characterName == "allies/momiji_composite_bow")
                        {
                            bloom.Intensity = character.bloomIntensity;
                            bloom.Threshold = character.bloomThreshold;
                        }
                    }
                    else if (TID == TID.Skill_63_DoT || TID == TID.Skill_63_DoT_awakened)
                    {
                        // A second group for "allies/clown_piece": its name qualifies both for
                        // Skill_62 and Skill_63 and for the Skill_63 DoT variants.
                        if (character.characterName == "allies/clown_piece")
                        {
                            bloom.Intensity = character.bloomIntensity;
                            bloom.Threshold = character.bloomThreshold;
                        }
                    }
                }

                //no active skill
                bool hasActive = assetsManager.CheckIfHasActive(TID);

                // Runs after every override branch, so when CheckIfHasActive reports false for
                // this frame's TID the override just written is undone. Example: an entry that
                // matched the reisen branch but has no active TID goes back to startIntensity and
                // startThreshold.
                if (!hasActive)
                {
                    bloom.Intensity = startIntensity;
                    bloom.Threshold = startThreshold;
                }

                //fix the problem of bloom on used characters' next level
                var characterLevelComponent = characterGo.GetComponent<StatsComponent>();
                var characterSetupComponent = characterGo.GetComponent<CharacterComponent>();
                // Reads the StatsComponent of characterGo, the possibly replaced object. A level
                // above zero with Skill_1 resets; otherwise an awakened character applying
                // Skill_1_awakened resets, and the awakened test is still reached when the level
                // is above zero with a different TID.
                if (characterLevelComponent.ZeroBasedLevel > 0 && TID == TID.Skill_1)
                {
                    bloom.Intensity = startIntensity;
                    bloom.Threshold = startThreshold;
                }
                else if (characterSetupComponent.Awakened)
                {
                    if (TID == TID.Skill_1_awakened)
                    {
                        bloom.Intensity = startIntensity;
                        bloom.Threshold = startThreshold;
                    }
                }

                //fix problem with nothing/visible/spell_cooldown/control(awakened)
                if (characterGo.Name == "nothing" || characterGo.Name == "spell_cooldown"
                    || characterGo.Name == "visible" || characterGo.Name == "control")
                {
                    // Objects whose Name is one of these four always get the baseline back,
                    // whatever TID matched above.
                    bloom.Intensity = startIntensity;
                    bloom.Threshold = startThreshold;
                }

                //fix problem on takedamage
                var animationOverrideComponent = characterGo.GetComponent<CharacterAnimationOverrideComponent>();
                // Any one of the hit-face, knockback or knockdown flags resets bloom; this is the
                // last write for the entry, so it overrides every earlier assignment.
                if (animationOverrideComponent.HasHitFace
                    || animationOverrideComponent.HasKnockback
                    || animationOverrideComponent.HasKnockdown)
                {
                    bloom.Intensity = startIntensity;
                    bloom.Threshold = startThreshold;
                }
            }
            base.OnUpdate();
        }

        /// <summary>
        /// Puts the captured baseline back so a destroyed component does not leave a character's
        /// override on the camera.
        /// </summary>
        protected override void OnDestroy()
        {
            bloom.Intensity = startIntensity;
            bloom.Threshold = startThreshold;
        }

        /// <summary>
        /// Plain data for one entry: characterName is both the search path prefix and the key the
        /// skill branches compare against, and the two floats are written to the bloom component on
        /// a match.
        /// </summary>
        public class CharacterBloomData
        {
            private string name;
            public string characterName
            {
                get { return name; }
                set { name = value; }
            }

            private float intensity;
            public float bloomIntensity
            {
                get { return intensity; }
                set { intensity = value; }
            }

            private float threshold;
            public float bloomThreshold
            {
                get { return threshold; }
                set { threshold = value; }
            }
        }
    }
}
