/*
 * Links an object to a parent light rig, keeping that link both as a GameObject and as a
 * LightRigGameComponent. It offers the same editor-only path property and name choices as
 * LightRigMaterialsComponent. OnPostStart is its lifecycle entry, and Refresh is public, so other
 * code can call it outside the lifecycle.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Engine;
using Ixtarex.Util;
namespace Game
{
    public class LightRigObjectComponent : Component, IFastAccess
    {
        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        private GameObject parentLightRigGO;
        private LightRigGameComponent parentLightRig;
        /// <summary>
        /// Browsable(false) hides ParentLightRig from the property grid. Any reference to
        /// ParentLightRigPath in code is a compile error, because its Obsolete attribute passes
        /// true.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public GameObject ParentLightRig { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
        /// <summary>
        /// Hack! Setter is only for the gui in the editor, use GameObject.Path to get the value in any other case.
        /// </summary>
        [System.ComponentModel.Category("001.LightRig"), Choice("ParentLightRigNames"), TemplateIgnore(true)]
        [Obsolete("Use by the editor to set the light rig with a Choice drop down. DO NOT USE in code as GameObject.Path is very slow.", true)]
        public string ParentLightRigPath { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
        /// <summary>
        /// The Choice attribute names this property by string, so renaming it breaks the drop-down
        /// link.
        /// </summary>
        private Dictionary<string, string> ParentLightRigNames { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnPostStart()
        {
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Refresh()
        {
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LightRigObjectComponent()
        {
        }
        /// <summary>
        /// No token is handled here, so every SetFastValue call returns without touching this
        /// component.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
