/*
 * A SpriteComponent variant listed under Graphics/NineSliceSprite and marked
 * KeepInHeadlessMode(false). It turns ScreenSpace off at construction and overrides geometry
 * building and rendering. It adds two verb methods, ShowSlices and HideSlices, with a showSlices
 * flag. It re-lists IFastAccess and keeps its own fast-access table.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Collections;

namespace Ixtarex.Engine
{
    [Component("Graphics/NineSliceSprite", false)]
	[KeepInHeadlessMode(false)]
    public class NineSliceSpriteComponent : SpriteComponent, IFastAccess
    {
        #region Properties
        /// <summary>
        /// A plain field, false until set.
        /// </summary>
        bool showSlices;

        public Vector2 HorizontalScaledBounds
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public Vector2 VerticalScaledBounds
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        private Vector2 Scale
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NineSliceSpriteComponent() :
            base()
        {
            // base() has already run, so this replaces whatever ScreenSpace value
            // SpriteComponent's constructor left. False means the sprite is drawn in the world.
            ScreenSpace = false;
        }
        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UpdateGeometry()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnRender(RenderInfo renderInfo)
        {
        }

        [Verb]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowSlices()
        {
        }

        [Verb]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideSlices()
        {
        }
		
        #endregion
        #region Fast Access

        /// <summary>
        /// Separate from SpriteComponent's private table of the same name. Each class's private
        /// static field is its own.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
		
        /// <summary>
        /// Because this class lists IFastAccess again, interface calls on a
        /// NineSliceSpriteComponent reach this method rather than SpriteComponent's.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
