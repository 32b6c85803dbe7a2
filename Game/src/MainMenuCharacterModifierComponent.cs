/*
 * Lets a designer adjust, in the editor, the HUD offset, rotation and scale of each hero family in
 * the main menu, with one modifier per family and awakened state. SetCharacterToVerify sets the
 * base offset that OnEditorUpdate combines into its matrices, so it must run before the editor
 * update meets a modifier that has matching hero data. While the static debug toggle is on,
 * OnEditorUpdate walks every modifier, reads the hero's HUD offset from the hero parameters, and
 * selects the modifier of the player's representative hero family. DuplicateOnDifferentAwakening
 * copies a modifier to the opposite awakened state.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;

#endregion

namespace Game
{
    [Component("UI/Main Menu Character Modifier", false)]
    class MainMenuCharacterModifierComponent : Component, IFastAccess
    {
        /// <summary>
        /// One family's HUD transform for one awakened state. Family and Awakened are shown in the
        /// editor but cannot be edited.
        /// </summary>
        public class CharacterTransformModifier
        {
            private string family;
            private bool awakened;
            private float scale;

            /// <summary>
            /// EnabledIf names the private False property below, which always returns false.
            /// </summary>
            [EnabledIf("False")]
            public string Family { get { return family; } set { family = value; } }

            [EnabledIf("False")]
            public bool Awakened { get { return awakened; } set { awakened = value; } }

            public Vector3 Offset { get; set; }

            public Quaternion Rotation { get; set; }

            public float Scale { get { return scale; } set { scale = value; } }

            // Don't make this true and refactor the entitlement
            private bool False
            {
                get { return false; }
            }
        }
        /// <summary>
        /// Set only through Modifiers. Every method iterates it without a null check, so it must be
        /// assigned first.
        /// </summary>
        private List<CharacterTransformModifier> modifiers;

        /// <summary>
        /// Static, so the debug toggle turns drawing on for every instance.
        /// </summary>
        private static bool drawModifierGizmosInMenu;

        private GameObject characterToVerify;
        /// <summary>
        /// Base offset whose Awakened flag and Matrix feed OnEditorUpdate; SetCharacterToVerify
        /// sets it.
        /// </summary>
        private CharacterBaseOffsetComponent baseCharacterOffset;
        /// <summary>
        /// The selected modifier. DuplicateOnDifferentAwakening keeps the previous value when its
        /// scan finds nothing.
        /// </summary>
        private CharacterTransformModifier familyToChange;

        [System.ComponentModel.Browsable(false)]
        public List<CharacterTransformModifier> Modifiers { set { modifiers = value; } }

        [Debug("Debug")]
        public static bool EditTransformsInMenu { set { drawModifierGizmosInMenu = value; } }
        
        public bool HasSelectedCharacter { get; private set; }

        [TemplateIgnore(true)]

        [VisibleIf("HasSelectedCharacter")]
        public CharacterTransformModifier SelectedCharacter
        {
            // HasSelectedCharacter follows the value, so setting null hides the property through
            // VisibleIf.
            set
            {
                familyToChange = value;
                HasSelectedCharacter = value != null;
            }
        }
        /// <summary>
        /// The family of the player's class: its representative hero's.
        /// </summary>
        private string PlayerClassFamily
        {
            // Null when there is no profile or when no hero matches its representative hero ID.
            get { return GameDatabase.Instance.Heroes.FirstOrDefault(hero => hero.HeroID == PlayerProfileComponent.Instance?.RepHeroId)?.Family; }
        }

        #region Callbacks
        protected override void OnCreate()
        {
        }

        public override void OnEditorUpdate()
        {
            if (drawModifierGizmosInMenu)
            {
                foreach (var modifier in modifiers)
                {
                    // Built from the modifier alone; it is replaced by a hero-based matrix when
                    // hero data for the family exists.
                    Matrix4 baseMatrix = Matrix4.TRS(modifier.Offset, modifier.Rotation, modifier.Scale * Vector3.One);
                    HeroData matchingHeroData = GameDatabase.Instance.Heroes.FirstOrDefault(hero => hero.Family == modifier.Family);

                    Matrix4 localMatrix = baseMatrix;

                    if (matchingHeroData != null)
                    {
                        bool awakened;
                        // Inherits awakened when the hero allows it and the base is awakened;
                        // otherwise prime form when the hero inherits that; otherwise the
                        // modifier's own flag. Example: InheritsAwakenedRotation true with a base
                        // that is not awakened, plus InheritsPrimeFormRotation true, gives false.
                        if (matchingHeroData.InheritsAwakenedRotation && baseCharacterOffset.Awakened)
                        {
                            awakened = true;
                        }
                        else if (matchingHeroData.InheritsPrimeFormRotation)
                        {
                            awakened = false;
                        }
                        else
                        {
                            awakened = modifier.Awakened;
                        }
                        
                        string variant = "NormalHud";
                        Signature.Semantics key = !awakened ? Signature.Semantics.HUD_POSITION_OFFSET : Signature.Semantics.HUD_AWAKENED_POSITION_OFFSET;

                        var variants = new string[] { "", variant };
                        // The awakened choice decides which offset key is read across both variant
                        // names; a missing value becomes Vector3.Zero.
                        var offset = (Vector3)(CharacterFactoryComponent.FindValueFromParameters(matchingHeroData, new List<string>(variants), key) ?? Vector3.Zero);

                        // Rotates 20 degrees about up, then 7.5 degrees about right, and
                        // multiplies the result by the base offset's matrix.
                        var worldMatrix = Matrix4.TRS(offset, Quaternion.FromAngleAxis(Angle.FromDegrees(20), Vector3.Up) * Quaternion.FromAngleAxis(Angle.FromDegrees(7.5f), Vector3.Right), Vector3.One);
                        localMatrix = worldMatrix * baseCharacterOffset.Matrix;
                    }

                    const float delta = 10;

                    Vector3 offsetValue = modifier.Offset;
                    Quaternion rotationValue = modifier.Rotation;
                    float scaleValue = modifier.Scale;
                    
                    bool changed = false;

                    modifier.Offset = offsetValue;
                    modifier.Rotation = rotationValue;
                    modifier.Scale = scaleValue;
                    
                    // Runs on every editor update, so the modifier of the player's family is
                    // selected again each time.
                    if (PlayerClassFamily == modifier.Family)
                    {
                        SelectedCharacter = modifier;
                    }

                    if (changed)
                    {
                        SelectedCharacter = modifier;

                        HeroData heroData = GameDatabase.Instance.Heroes.FirstOrDefault(hero => hero.Family == modifier.Family);
                        if (heroData != null)
                        {
                            Signature.Semantics key = !modifier.Awakened ? Signature.Semantics.HUD_POSITION_OFFSET : Signature.Semantics.HUD_AWAKENED_POSITION_OFFSET;
                            heroData.SetVariableValueAtIndex<Signature.Semantics>("NormalHud", key, modifier.Offset);

                            key = !modifier.Awakened ? Signature.Semantics.HUD_ROTATION_OFFSET : Signature.Semantics.HUD_AWAKENED_ROTATION_OFFSET;
                            heroData.SetVariableValueAtIndex<Signature.Semantics>("NormalHud", key, modifier.Rotation);

                            key = !modifier.Awakened ? Signature.Semantics.HUD_SCALE_OFFSET : Signature.Semantics.HUD_AWAKENED_SCALE_OFFSET;
                            heroData.SetVariableValueAtIndex<Signature.Semantics>("NormalHud", key, modifier.Scale);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With a character, the first modifier is selected and the base offset comes from the
        /// character's children. Without one, the modifier matching the family and awakened state
        /// gets a new DefaultBase object carrying that awakened flag, and each such call creates
        /// another object. No match leaves the base offset unchanged.
        /// </summary>
        public void SetCharacterToVerify(GameObject character, string family = null, bool awakened = false)
        {
            characterToVerify = character;
            foreach(var transform in modifiers)
            {
                if (characterToVerify != null)
                {
                    familyToChange = transform;
                    baseCharacterOffset = characterToVerify.GetComponentInChildren<CharacterBaseOffsetComponent>();
                    break;
                }

                if (family == transform.Family && awakened == transform.Awakened)
                {
                    baseCharacterOffset = transform.Awakened ? new GameObject("DefaultBase", new CharacterBaseOffsetComponent { Awakened = true }).GetComponent<CharacterBaseOffsetComponent>() : new GameObject("DefaultBase", new CharacterBaseOffsetComponent { Awakened = false }).GetComponent<CharacterBaseOffsetComponent>();
                    break;
                }
            }
        }

        [VerbAttribute("Duplicate on different awakening")]
        public void DuplicateOnDifferentAwakening()
        {
            // Scans in list order and stops at the first awakened modifier or the first of the
            // player's family, whichever comes first. Example: for [player family normal, other
            // awakened] it picks the first and adds its awakened copy. Existing copies are not
            // checked, so repeated calls add duplicates.
            foreach(var transform in modifiers)
            {
                if (transform.Awakened)
                {
                    familyToChange = transform;
                    break;
                }
                if (transform.Family == PlayerClassFamily)
                {
                    familyToChange = transform;
                    break;
                }
            }

            if (familyToChange == null)
                return;

            modifiers.Add(new CharacterTransformModifier
            {
                Family = familyToChange.Family,
                Awakened = !familyToChange.Awakened,

                Offset = familyToChange.Offset,
                Rotation = familyToChange.Rotation,
                Scale = familyToChange.Scale
            });
        }
        #endregion

        #region Fast Access
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        #endregion
    }
}
