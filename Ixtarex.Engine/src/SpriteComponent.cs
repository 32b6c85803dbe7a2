/*
 * A mesh component that models a textured sprite. It exposes editable properties grouped under the
 * General, Orientation, Texture and Material categories, backed by private fields and static
 * parameter-name strings. It keeps a texture and material as protected fields and has virtual
 * geometry building and render overrides, so subclasses such as NineSliceSpriteComponent can
 * replace them. It implements IFastAccess with its own static token table.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.Collections;

namespace Ixtarex.Engine
{
    [Component("Graphics/Sprite", false)]
	[KeepInHeadlessMode(false)]
    public class SpriteComponent : MeshComponent, IFastAccess
    {
        #region Properties
		
		/// <summary>
		/// Category is the System.ComponentModel grouping attribute, used by property grids to file
		/// properties under a heading.
		/// </summary>
		[Category("General")]
		public Vector2 Size
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

		[Category("General")]
		public Color32 Color
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }
		/// <summary>
		/// These backing fields start at their type defaults (false, null, 0) until something
		/// assigns them.
		/// </summary>
		private bool	geometryDirty;
		private string	textureName;
		private float	opacity;
        private bool faceCamera;
        private bool centerOriented;
        private float flareFactor;
        private bool depthTestEnabled;
        private SpriteTechnique technique;
        /// <summary>
        /// Written only by the ScreenSpace setter. NineSliceSpriteComponent sets it to false in its
        /// constructor.
        /// </summary>
        private bool screenSpace;

		/// <summary>
		/// Whether the sprite is drawn in screen space rather than in the world.
		/// </summary>
		[Category("Orientation")]
		public bool ScreenSpace
        {
			// Stores the flag only. It touches neither the material nor the geometry.
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { screenSpace = value; }
        }

		[Category("Texture")]
        [FileName("Texture", "*.tga;*.png")]
		public string TextureName
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// Protected, and therefore shared with subclasses such as NineSliceSpriteComponent.
        /// </summary>
        protected Texture texture;
        protected Material material;
        protected Material.TechniqueModifier faceCameraTechMod;

        [Category("Texture")]
        public Vector2 UVScale
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        [Category("Texture")]
        public Vector2 UVOffset
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        [Category("General")]
        public float Opacity
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// static readonly with no initializer. Only the static constructor can assign these, and
        /// it runs once before the type is first used.
        /// </summary>
        private static readonly string textureParameterName;
        private static readonly string orientationParameterName;
        private static readonly string opacityParameterName;

        [Category("Orientation")]
        public bool FaceCamera
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateOrientationParameter(Angle angle)
        {
        }

		[Category("Orientation")]
        [VisibleIf("FaceCamera")]
        public Angle Orientation
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

		[Category("Orientation")]
        [VisibleIf("FaceCamera")]
        public bool CenterOriented
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// Follows the same rule as the other parameter names: it can be assigned only in the
        /// static constructor.
        /// </summary>
        private static readonly string flareFactorParameterName;

		[Category("General")]
        public float FlareFactor
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

		[Category("Material")]
        public bool DepthTestEnabled
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

		[Category("Material")]
        public SpriteTechnique Technique
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { }
		}
		
        #endregion

        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SpriteComponent()
        {
        }

        /// <summary>
        /// Runs once, before the first instance is created or any static member is accessed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static SpriteComponent()
        {
        }

        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
        }

        /// <summary>
        /// Virtual. NineSliceSpriteComponent overrides it, so calls from this class's code run the
        /// nine-slice version for those sprites.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void UpdateGeometry()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateTexture()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateTechnique()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateMaterial()
        {
        }

        /// <summary>
        /// Overridden again by NineSliceSpriteComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnRender(RenderInfo renderInfo)
        {
        }

        #endregion
        #region Fast Access

        /// <summary>
        /// Private static. It is not visible to NineSliceSpriteComponent, which declares its own.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// An explicit interface implementation, reachable only through an IFastAccess reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }

    /// <summary>
    /// The technique a sprite's material draws with, by the renderer's numbering.
    /// </summary>
    public enum SpriteTechnique
    {
    }
}
