/*
 * A scene component listed under Graphics/Fog and marked KeepInHeadlessMode(false). It stores near
 * and far distances, an intensity and three textures as private fields, and exposes write-only
 * properties for the distances, two colours and the intensity. It takes part in the component
 * lifecycle through its create, update, editor-update, render and destroy overrides, with a
 * private CreateTextures helper and a private Update that takes a Time. It also implements
 * IFastAccess with its own static token table.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Util;
using Texture2D = Ixtarex.Engine.Texture;

namespace Ixtarex.Engine
{
    [Component("Graphics/Fog", false)]
	[KeepInHeadlessMode(false)]
    public class FogComponent : Component, IFastAccess
    {
        private float nearDistance;
        private float farDistance;
        private float intensity;
        /// <summary>
        /// Texture2D is the file's alias for Ixtarex.Engine.Texture. These three fields are
        /// therefore plain engine textures, not a separate 2D type.
        /// </summary>
        private Texture2D qualitativeTexture;
        private Texture2D sequentialTexture;
        private Texture2D divergingTexture;

        #region Properties

        public float NearDistance
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }
        public float FarDistance
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public Color NearColor
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public Color FarColor
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }
        public float Intensity
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }
        #endregion

        #region FastAccessMap
        /// <summary>
        /// Private static, so every FogComponent shares this one table. It is not shared with
        /// Component or any other class's table of the same name.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// An explicit interface implementation. It is reachable only through an IFastAccess
        /// reference, never as a public method on FogComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion

        #region Constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FogComponent()
        {
        }
        #endregion

        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnRender(RenderInfo renderInfo)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnEditorUpdate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateTextures()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Update(Time time)
        {
        }
        #endregion

    }
}
