/*
 * Switches a character's materials to a dissolve shader when it dies, drives that shader with a
 * time value, puts the old shaders back, and spawns a death effect object at the place of death.
 * Editor-set properties choose a DeathMode and its parameters. Init saves each material's
 * technique and applies the dissolve, Update pushes a time value into the shader, and Reset
 * restores the saved techniques by index, so it needs the array given to the last Init. OnDeath
 * chooses which template to spawn from the mode and, for items, from the side. Separately, OnStart
 * hooks the character's death and revive events to track IsDying and DeathAttacker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Ixtarex.Engine;
using Ixtarex.Util;

using System.Runtime.CompilerServices;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    class CharacterDeathComponent : Component
    {
        /// <summary>
        /// Fade makes every method below return at once. None stops only OnDeath, so Init and Reset
        /// still save and restore shaders. Only Dissolve swaps in the dissolve shader.
        /// DissolveFraglight makes OnDeath spawn the fraglight effect for characters that are not
        /// items.
        /// </summary>
        public enum DeathMode
        {
            Fade,
            Dissolve,
            DissolveFraglight,
            None
        }
        public static bool CharacterFadeOnDeath = false;

        private DeathMode mode = DeathMode.DissolveFraglight;

        /// <summary>
        /// Write-only settings for the editor. The numbered Category names order the groups, and
        /// VisibleIf refers to the private bool properties isDissolve and isDissolveMobaItem
        /// declared in this class.
        /// </summary>
        [Category("001.Mode")]
        public DeathMode Mode { [MethodImpl(MethodImplOptions.NoInlining)] set { mode = value; } }

        /// <summary>
        /// True only in Dissolve mode, which ties the dissolve parameters below to that one mode.
        /// </summary>
        private bool isDissolve { [MethodImpl(MethodImplOptions.NoInlining)] get { return mode == DeathMode.Dissolve; } }
        private float dissolveIntensity = 1.0f;
        /// <summary>
        /// Holds a single float. The color setters store only the red component of the chosen color
        /// here, and SetDissolve writes it as Dissolve_ColorOverride, negated for enemy items.
        /// </summary>
        private float dissolveColor = 0.05f;
        private string dissolveSampler = "Techniques/Effects/AllyColor.tga";

        [Category("002.Parameters")]
        [VisibleIf("isDissolve")]
        public Color DissolveColor { [MethodImpl(MethodImplOptions.NoInlining)] set { dissolveColor = value.R; } }

        [Category("002.Parameters")]
        [VisibleIf("isDissolve")]
        public float DissolveIntensity { [MethodImpl(MethodImplOptions.NoInlining)] set { dissolveIntensity = value; } }

        private float dissolveDistance = 0.5f;
        [Category("002.Parameters")]
        [VisibleIf("isDissolve")]
        public float DissolveDistance { [MethodImpl(MethodImplOptions.NoInlining)] set { dissolveDistance = value; } }

        private bool isMobaItem = false;
        private string objectOnDeathAlly = "Techniques/Effects/AllyColor.tga";
        private string objectOnDeathEnemy;

        [FileName("Texture", "*.tga")]
        [Category("002.Parameters")]
        [VisibleIf("isDissolve")]
        public string DissolveSampler { [MethodImpl(MethodImplOptions.NoInlining)] set { dissolveSampler = value; } }

        /// <summary>
        /// Writes the same field as DissolveDistance, so whichever of the two is set last supplies
        /// both Dissolve_Distance and Dissolve_Scale in SetDissolve.
        /// </summary>
        [Category("002.Parameters")]
        [VisibleIf("isDissolve")]
        public float DissolveScale { [MethodImpl(MethodImplOptions.NoInlining)] set { dissolveDistance = value; } }

        private bool isDissolveMobaItem { [MethodImpl(MethodImplOptions.NoInlining)] get { return isMobaItem; } }

        [Category("003.MobaItem")]
        public bool IsMobaItem { [MethodImpl(MethodImplOptions.NoInlining)] set { isMobaItem = value; } }

        /// <summary>
        /// The ally and enemy colors both write the one dissolveColor field. SetDissolve tells the
        /// sides apart by negating the value for enemies.
        /// </summary>
        [Category("003.MobaItem")]
        [VisibleIf("isDissolveMobaItem")]
        public Color DissolveColorAlly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { dissolveColor = value.R; }
        }

        [Category("003.MobaItem")]
        [VisibleIf("isDissolveMobaItem")]
        public Color DissolveColorEnemy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { dissolveColor = value.R; }
        }

        /// <summary>
        /// Templates spawned at death for items. OnDeath picks the ally or the enemy one from its
        /// isAlly argument, and a path missing from the data files only logs a warning.
        /// </summary>
        [Category("003.MobaItem")]
        [VisibleIf("IsMobaItem")]
        [FileName("All", "*.tx")]
        [PrePool(1, 9, false, true)]
        public string ObjectOnDeathAlly { [MethodImpl(MethodImplOptions.NoInlining)] set { objectOnDeathAlly = value; } }

        [FileName("All", "*.tx")]
        [Category("003.MobaItem")]
        [VisibleIf("IsMobaItem")]
        [PrePool(1, 9, false, true)]
        public string ObjectOnDeathEnemy { [MethodImpl(MethodImplOptions.NoInlining)] set { objectOnDeathEnemy = value; } }

        /// <summary>
        /// Names of material objects that keep their own shader. Init, Update and Reset skip any
        /// material whose GameObject.Name is in this list.
        /// </summary>
        private List<string> ignoreList = new List<string>();
        [Category("005.IgnoreList")]
        public List<string> IgnoreList { [MethodImpl(MethodImplOptions.NoInlining)] set { ignoreList = value; } }

        /// <summary>
        /// Techniques saved by Init, one per material in array order, which Reset reads back by
        /// position.
        /// </summary>
        private List<string> previousShaders = new List<string>();

        /// <summary>
        /// The character whose hit killed this one (null while it lives, or when no character
        /// killed it) and whether it is dying: kept from the character's death, cleared when it is
        /// revived.
        /// </summary>
        public CharacterComponent DeathAttacker { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public bool IsDying { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Marks the character as dying and keeps the CharacterComponent of whatever inflicted the
        /// killing damage.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Health_DeathEvent(object sender, DamageReceivedEventArgs e)
        {
            IsDying = true;
            DeathAttacker = e.Inflictor != null ? e.Inflictor.GetComponent<CharacterComponent>() : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Character_ReviveEvent(object sender, EventArgs e)
        {
            IsDying = false;
            DeathAttacker = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // Hooks are added only when the object has a CharacterComponent with a Health.
            // Otherwise IsDying stays false and DeathAttacker stays null.
            CharacterComponent character = GameObject.GetComponent<CharacterComponent>();
            if (character != null && character.Health != null)
            {
                character.Health.DeathEvent += Health_DeathEvent;
                character.ReviveEvent += Character_ReviveEvent;
            }

            if (mode == DeathMode.Fade)
                return;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(MaterialComponent[] materials, bool isAlly)
        {
            // Fade mode, an object without a parent, or a null array leave both the materials and
            // the saved list untouched.
            if (mode == DeathMode.Fade)
                return;
            if (GameObject.Parent == null)
                return;

            if (materials == null)
                return;

            // Cleared so that a second Init does not append after the shaders of an earlier one
            // and shift the indexes that Reset reads.
            previousShaders.Clear();

            for (int i = 0; i < materials.Length; i++)
            {
                MaterialComponent material = materials[i];

                // Every material's technique is saved, ignored ones included, so that entry i in
                // previousShaders matches materials[i].
                previousShaders.Add(material.Technique);

                // Only Dissolve mode swaps the shader; the other modes only record it.
                if ((mode == DeathMode.Dissolve) && (!ignoreList.Contains(material.GameObject.Name)))
                {
                    SetDissolve(material, isAlly);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(MaterialComponent[] materials, float time)
        {
            if (mode == DeathMode.Fade)
                return;
            if (GameObject.Parent == null)
                return;
            if (materials == null)
                return;

            // Sets each non-ignored material's Dissolve_TimeValue, which SetDissolve started at 0.
            // In any mode other than Dissolve the loop changes nothing.
            foreach (MaterialComponent material in materials)
            {
                if ((mode == DeathMode.Dissolve) && (!ignoreList.Contains(material.GameObject.Name)))
                    material.SetPropertyValue("Dissolve_TimeValue", time);

            }
        }

        /// <summary>
        /// Marked Remote with server and client permissions. None and Fade spawn nothing, items
        /// spawn the template for their side, and other characters get the fraglight effect only in
        /// DissolveFraglight mode on a world that is not headless.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        public void OnDeath(Vector3 position, Quaternion rotation, bool isAlly)
        {
            if (mode == DeathMode.None)
                return;
            if (mode == DeathMode.Fade)
                return;
            if (isMobaItem)
            {
                if (isAlly)
                {
                    CreatePrefab(objectOnDeathAlly, position, rotation);
                }
                else
                {
                    CreatePrefab(objectOnDeathEnemy, position, rotation);
                }
            }
            else
            {
                if ((mode == DeathMode.DissolveFraglight) && (!World.Headless))
                {
                    GameObject go = CreatePrefab("Assets/CharacterArt/Memory/FxPlayer_Death_Fraglight.pf", position, rotation);
                    if (go != null)
                    {
                        go.WorldPosition = position;
                        go.WorldRotation = rotation;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset(MaterialComponent[] materials)
        {
            if (mode == DeathMode.Fade)
                return;
            if (materials == null)
                return;
            if (GameObject.Parent == null)
                return;

            // Reads previousShaders by position, so the array must have the same order as in the
            // last Init. An index past the saved count throws ArgumentOutOfRangeException.
            for (int i = 0; i < materials.Length; i++)
            {
                MaterialComponent material = materials[i];

                // Ignored materials never had their shader changed, so they are skipped even
                // though their entry was saved.
                if (!ignoreList.Contains(material.GameObject.Name))
                {
                    string previousShader = previousShaders[i];
                    material.Technique = previousShader;
                }
            }
        }

        /// <summary>
        /// Creates the object of the template under the level root at the place given; null when
        /// the template is not among the data files.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private GameObject CreatePrefab(string template, Vector3 position, Quaternion rotation)
        {
            // FindDataFile resolves the template path to a file. A null result is logged and
            // nothing is created, so callers must allow for a null object.
            string file = GameApplication.FindDataFile(template);
            if (file == null)
            {
                Log.Warning("Death template not found: " + template);
                return null;
            }

            Ixtarex.Templates.TObject prefab;
            // The stream is needed only while the template is read and is closed before the object
            // is instantiated.
            using (var stream = System.IO.File.OpenRead(file))
                prefab = World.ReadTemplate(stream, file);
            // Instantiated under World.Root, so the new object is not a child of the dying
            // character.
            GameObject go = World.Instantiate(prefab, World.Root);
            go.WorldPosition = position;
            go.WorldRotation = rotation;
            return go;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetDissolve(MaterialComponent material, bool isAlly)
        {
            // Switches to the Dissolve technique and starts Dissolve_TimeValue at 0, which Update
            // later advances.
            material.Technique = "Dissolve";
            material.SetPropertyValue("Dissolve_Sampler", dissolveSampler);
            material.SetPropertyValue("Dissolve_Strength", dissolveIntensity);
            material.SetPropertyValue("Dissolve_TimeValue", 0.0f);
            material.SetPropertyValue("Dissolve_Distance", dissolveDistance);
            // Items get an override and a damage feedback tint that depend on side. Allies get the
            // stored value and one fixed tint, enemies get the negated value and another tint; for
            // example, the default 0.05 becomes -0.05. Characters that are not items always get
            // the stored value.
            if (isMobaItem)
            {
                if (isAlly)
                {
                    material.SetPropertyValue("Dissolve_ColorOverride", dissolveColor);
                    material.SetPropertyValue("DmgFeedBackWrapperTint", new Color(0.768627453f, 0.168627456f, 0.2509804f, 1f));
                }
                else
                {
                    material.SetPropertyValue("Dissolve_ColorOverride", -dissolveColor);
                    material.SetPropertyValue("DmgFeedBackWrapperTint", new Color(0.396078438f, 0.7215686f, 0.129411772f, 1f));
                }
            }
            else
            {
                material.SetPropertyValue("Dissolve_ColorOverride", dissolveColor);
            }
            // Dissolve_Scale gets the same dissolveDistance as Dissolve_Distance, 0.5 by default.
            material.SetPropertyValue("Dissolve_Scale", dissolveDistance);
        }
    }
}
