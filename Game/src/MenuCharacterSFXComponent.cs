using Ixtarex.Engine;
using Ixtarex.Util;
using System.Linq;
using System.Collections.Generic;

namespace Game
{
    [KeepInHeadlessMode(false)]
    [Component("Util/Menu Character SFX", false)]
    class MenuCharacterSFXComponent : CharacterSFXComponent
    {
        [Sound]
        public List<string> SpawnAnimationSFXs { get; set; }

        private string idleBreakVO;

        private CharacterAnimatorComponent characterAnimator;

        /// <summary>
        /// The character whose property changes tell when its animator is set (none on a bare
        /// menu model).
        /// </summary>
        private CharacterComponent character;

        /// <summary>
        /// The voice labels the character's sound pack holds, set by the template: a family
        /// variant is queued only when it is among them.
        /// </summary>
        [Sound]
        public List<string> AvailableVOs { get; set; } = new List<string>();

        /// <summary>
        /// The voice lines queued for the spawn animation.
        /// </summary>
        private List<string> spawnAnimationVOs = new List<string>();

        /// <summary>
        /// The character's family, suffixed to the voice lines; empty until known.
        /// </summary>
        private string familyName = string.Empty;

        /// <summary>
        /// Stores the base name and queues its family variant only if the sound bank has it. For
        /// example, "greet" with family "Elf" gives "greet_elf". Unlike SetupIdlebreakVO, it adds
        /// without a duplicate check.
        /// </summary>
        public string IdleBreakVO
        {
            get => idleBreakVO;
            set
            {
                idleBreakVO = value;
                var idlebreakVOWithFamily = $"{value}_{familyName.ToLowerInvariant()}";
                if (AvailableVOs.Contains(idlebreakVOWithFamily))
                {
                    spawnAnimationVOs.Add(idlebreakVOWithFamily);
                }
                else
                {
                    Log.Warning($"[MenuCharacterSFXComponent] VO Sound {idlebreakVOWithFamily} is not available in {nameof(AvailableVOs)}");
                }
            }
        }

        /// <summary>
        /// Whether the character is silent in the menus (its Mute).
        /// </summary>
        public bool MuteInMenus
        {
            get => Mute;
            set => Mute = value;
        }

        protected override CharacterFXComponent.FXContext Context => CharacterFXComponent.FXContext.Menu;

        protected override void OnCreate()
        {
            base.OnCreate();

            // Paired with the removal in OnDestroy so the handler does not outlive the component.
            character = GameObject.GetComponent<CharacterComponent>();
            if (character != null) character.PropertyChanged += CharacterAnimatorPropertyChanged;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (character != null) character.PropertyChanged -= CharacterAnimatorPropertyChanged;
        }

        private void CharacterAnimatorPropertyChanged(Component sender, string propertyName)
        {
            if (propertyName == "CharacterAnimator")
            {
                characterAnimator = GameObject.GetComponent<CharacterAnimatorComponent>();
                var familyNameFromCharacterAnim = character?.Family;
                // A non-empty family from the animator overrides the current one. Otherwise the
                // existing familyName is reused.
                if (!string.IsNullOrEmpty(familyNameFromCharacterAnim))
                {
                    familyName = familyNameFromCharacterAnim;
                }

                // Update the family as info became available
                SetupIdlebreakVO(familyName);
            }
        }

        /// <summary>
        /// Once the family variant is queued, the bare IdleBreakVO is removed so only the suffixed
        /// line can be picked. An empty family or a missing sound leaves the list untouched.
        /// </summary>
        public void SetupIdlebreakVO(string family)
        {
            if (!string.IsNullOrEmpty(family))
            {
                string idlebreakVOWithFamily = IdleBreakVO + "_" + family.ToLowerInvariant();
                if (AvailableVOs.Contains(idlebreakVOWithFamily))
                {
                    if (!spawnAnimationVOs.Contains(idlebreakVOWithFamily))
                    {
                        spawnAnimationVOs.Add(idlebreakVOWithFamily);
                    }

                    spawnAnimationVOs.Remove(IdleBreakVO);
                }
            }
        }
    }
}
