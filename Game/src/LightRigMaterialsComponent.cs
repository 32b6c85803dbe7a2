/*
 * Holds two lists of material changes, one of textures and one of colors. Each entry names a
 * material, a property on it and the new value. The component also links to a parent light rig
 * both as a GameObject and as a LightRigGameComponent. The editor picks that rig through
 * ParentLightRigPath, whose drop-down choices come from ParentLightRigNames. UpdateEnabled takes
 * the rig as a GameObject. The engine lifecycle runs through OnPostStart, OnDeactivate and
 * OnDestroy, and Refresh is a private step only this class can call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Engine;
using Ixtarex.Util;
using Component = Ixtarex.Engine.Component;
namespace Game
{
    public class LightRigMaterialsComponent : Component, IFastAccess
    {
        /// <summary>
        /// Static, so every instance shares one map.
        /// </summary>
        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        private GameObject parentLightRigGO;
        private LightRigGameComponent parentLightRig;
        private List<LightRigMaterialTexture> texturesToModify;
        private List<LightRigMaterialColor> colorsToModify;
        /// <summary>
        /// These flags are public fields rather than properties, so other code can read or flip
        /// them directly, with no setter involved and without going through SetFastValue.
        /// </summary>
        public bool isShapeDirty;
        public bool isPropertiesDirty;
        /// <summary>
        /// Browsable(false) keeps ParentLightRig out of the property grid, leaving
        /// ParentLightRigPath as the editor-facing choice. Because the Obsolete attribute on
        /// ParentLightRigPath passes true, any reference to it in source is a compile error, so
        /// only reflection-based tools such as the grid can set it.
        /// </summary>
        [Browsable(false)]
        public GameObject ParentLightRig { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
        /// <summary>
        /// Hack! Setter is only for the gui in the editor, use GameObject.Path to get the value in any other case.
        /// </summary>
        [Category("001.LightRig"), Choice("ParentLightRigNames"), TemplateIgnore(true)]
        [Obsolete("Use by the editor to set the light rig with a Choice drop down. DO NOT USE in code as GameObject.Path is very slow.", true)]
        public string ParentLightRigPath { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
        /// <summary>
        /// The two lists are the only settings SetFastValue handles for this class; ParentLightRig
        /// and ParentLightRigPath have no token.
        /// </summary>
        public List<LightRigMaterialTexture> TexturesToModify { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
        public List<LightRigMaterialColor> ColorsToModify { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
        /// <summary>
        /// Choice("ParentLightRigNames") refers to this private property by string, so it must keep
        /// this exact name. It is get-only and typed as a string-to-string dictionary.
        /// </summary>
        private Dictionary<string, string> ParentLightRigNames { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LightRigMaterialsComponent()
        {
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnPostStart()
        {
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnDeactivate()
        {
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Refresh()
        {
        }
        /// <summary>
        /// Called by editor upon light rig change.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateEnabled(GameObject lightRig)
        {
        }
        /// <summary>
        /// Only two tokens are handled. Each branch casts to the exact List type of its nested
        /// entry class, so a list of any other element type throws InvalidCastException, while null
        /// passes through the reference cast.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            {
                if (token == 98232203 && level >= 0 && level <= int.MaxValue) this.TexturesToModify = (((global::System.Collections.Generic.List<LightRigMaterialsComponent.LightRigMaterialTexture>)(value)));
                else if (token == 87737496 && level >= 0 && level <= int.MaxValue) this.ColorsToModify = (((global::System.Collections.Generic.List<LightRigMaterialsComponent.LightRigMaterialColor>)(value)));
            }
        }
        /// <summary>
        /// A single texture change entry, which keeps both a path string and a Texture-typed field.
        /// Its only public members are the material, property and textureFilename setters.
        /// </summary>
        public class LightRigMaterialTexture
        {
            /// <summary>
            /// The material (name, names separated by comma or * for all) that we need to modify
            /// </summary>
            private string materialName;
            /// <summary>
            /// The material property to modify
            /// </summary>
            private string propertyName;
            /// <summary>
            /// The new texture
            /// </summary>
            private string texturePath;
            private Texture texture;
            public string material { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
            public string property { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
            /// <summary>
            /// FileName("All", "*.tga") gives the editor's file picker a filter, so textureFilename
            /// is chosen among .tga files.
            /// </summary>
            [FileName("All", "*.tga")]
            public string textureFilename { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public LightRigMaterialTexture()
            {
            }
        }
        /// <summary>
        /// This entry has the same shape as the texture entry, but the new value is a Color set
        /// through the color property, with no file involved.
        /// </summary>
        public class LightRigMaterialColor
        {
            /// <summary>
            /// The material (name, names separated by comma or * for all) that we need to modify
            /// </summary>
            private string materialName;
            /// <summary>
            /// The material property to modify
            /// </summary>
            private string propertyName;
            public string material { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
            public string property { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
            public Color color { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public LightRigMaterialColor()
            {
            }
        }
    }
}
