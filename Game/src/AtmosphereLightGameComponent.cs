/*
 * Defines the atmosphere light component, registered under the path
 * "Graphics/Lighting/AtmosphereLight". It groups its settings by numbered category: ambient
 * colors, ambient occlusion, distance fog, height fog with a texture, and rim light. Every setting
 * is a set-only property, so callers can assign it but cannot read it back through the property.
 * This class does not override OnActivate or OnDeactivate, so LightGameComponent's versions add it
 * to and remove it from the LightManagerGameComponent's scene lights. It overrides the base
 * PrepareParameters, DrawVisual and OnDestroy hooks and implements IFastAccess explicitly.
 */
using System.Collections.Generic;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// Game Component, not used in game for data components unless MeshManager Support is needed
	/// </summary>
	[Ixtarex.Engine.ComponentAttribute("Graphics/Lighting/AtmosphereLight", false)]
	[ScriptableAttribute]
	public class AtmosphereLightGameComponent : LightGameComponent, Ixtarex.Aspects.IFastAccess
	{	
		/// <summary>
		/// Starts at 0.4, the only ambient field in this class given a starting value other than
		/// its type default.
		/// </summary>
		private float ambientLightIntensity=0.4f;
		[System.ComponentModel.Category("003.Ambient")]
		[ScriptableAttribute]
		public float AmbientLightIntensity
		{
            // Set-only: with no getter, code can write this value but cannot read it through
            // AmbientLightIntensity.
            set
            {
            }

		}
		
		/// <summary>
		/// This is one of four ambient colors (top, side, second side, bottom), all shown under the
		/// 003.Ambient category.
		/// </summary>
		[System.ComponentModel.Category("003.Ambient")]
		[ScriptableAttribute]
		public Ixtarex.Engine.Color AmbientLightColorTop
		{
            set
            {
            }

		}
		
		[System.ComponentModel.Category("003.Ambient")]
		[ScriptableAttribute]
		public Ixtarex.Engine.Color AmbientLightColorSide
		{
            set
            {
            }

		}
		
		[System.ComponentModel.Category("003.Ambient")]
		[ScriptableAttribute]
		public Ixtarex.Engine.Color AmbientLightColorSide2
		{
            set
            {
            }

		}
		
		/// <summary>
		/// It has no initializer, so it starts at 0, unlike ambientLightIntensity above.
		/// </summary>
		private float rotateAmbientSide;
		[System.ComponentModel.Category("003.Ambient")]
		[ScriptableAttribute]
		public float RotateAmbientSide
		{
            set
            {
            }

		}
		
		[System.ComponentModel.Category("003.Ambient")]
		[ScriptableAttribute]
		public Ixtarex.Engine.Color AmbientLightColorBottom
		{
            set
            {
            }

		}
		
		/// <summary>
		/// Ambient occlusion starts off (false), with width 3.0 and lit strength 1.0, set by these
		/// initializers at construction.
		/// </summary>
		private bool enableAO;
		private float widthAO=3.0f;
		private float litAOStrength=1.0f;
		
		[System.ComponentModel.Category("004.Ambient Occlusion")]
		[ScriptableAttribute]
		public bool EnableAO
		{
            set
            {
            }

		}
		
		[System.ComponentModel.Category("004.Ambient Occlusion")]
		[ScriptableAttribute]
		public Ixtarex.Engine.Color ColorAO
		{
            set
            {
            }

		}

		[System.ComponentModel.Category("004.Ambient Occlusion")]
		[ScriptableAttribute]
		public float WidthAO
		{
            set
            {
            }

		}
		
		[System.ComponentModel.Category("004.Ambient Occlusion")]
		[ScriptableAttribute]
		public float LitAOStrength
		{
            set
            {
            }

		}
		
		/// <summary>
		/// Distance fog sits under 005.Fog, apart from the height fog settings under 006.Height
		/// Fog.
		/// </summary>
		[System.ComponentModel.Category("005.Fog")]
		[ScriptableAttribute]
		public Ixtarex.Engine.Color FogColor
		{
            set
            {
            }

		}

		/// <summary>
		/// A single Vector2 carries both the near and the far value.
		/// </summary>
		[System.ComponentModel.Category("005.Fog")]
		[ScriptableAttribute]
		public Ixtarex.Engine.Vector2 FogNearFar
		{
            set
            {
            }

		}
	
        // height fog variables
        [System.ComponentModel.Category("006.Height Fog")]
		[ScriptableAttribute]
        public Ixtarex.Engine.Color HeightFogColor
        {
            set
            {
            }

        }     
        
        [System.ComponentModel.Category("006.Height Fog")]
        [ScriptableAttribute]
        public Ixtarex.Engine.Vector2 HeightFogStartEnd
        {
            set
            {
            }

        }
		
		/// <summary>
		/// None of these has an initializer, so the three floats start at 0 and texturePath at
		/// null.
		/// </summary>
		private float fogTextureStrength;
		private float fogTextureTiling;
		private float fogTextureSpeed;
		private string texturePath;
		/// <summary>
		/// Public field, so any code can assign the texture directly without going through a
		/// property.
		/// </summary>
		public Texture heightFogTexture;
		
		/// <summary>
		/// The pattern *.* admits any file extension under Textures, unlike the *.tga filter on
		/// DirectionalLightGameComponent's cloud texture.
		/// </summary>
		[System.ComponentModel.Category("006.Height Fog")]
		[Ixtarex.Util.FileNameAttribute("Textures","*.*")]
		public string HeightFogTextureFile
		{
            set
            {
            }

		}
		
		/// <summary>
		/// Like HeightFogTextureFile, this property and the next two carry only a category and no
		/// ScriptableAttribute.
		/// </summary>
		[System.ComponentModel.Category("006.Height Fog")]
		public float FogTextureStrength
		{
            set
            {
            }

		}
		
		[System.ComponentModel.Category("006.Height Fog")]
		public float FogTextureTiling
		{
            set
            {
            }

		}
		
		[System.ComponentModel.Category("006.Height Fog")]
		public float FogTextureSpeed
		{
            set
            {
            }

		}
           		
        // rim variables
        private float rimLightIntensity;
        [System.ComponentModel.Category("007.Rim")]
		[ScriptableAttribute]
        public Ixtarex.Engine.Color RimLightColor
        {
            set
            {
            }

        }

        [System.ComponentModel.Category("007.Rim")]
		[ScriptableAttribute]
        public float RimLightIntensity
        {
            set
            {
            }

        }

        /// <summary>
        /// Both rim fields have no initializer, so they start at 0.
        /// </summary>
        private float rimLightSize;
        [System.ComponentModel.Category("007.Rim")]
		[ScriptableAttribute]
        public float RimLightSize
        {
            set
            {
            }

        }       
 
		// default constructor
		public AtmosphereLightGameComponent()  
		{
		}
		    

		// when loading level
		protected override void OnDestroy()
		{
		}
		
		/// <summary>
		/// Overrides the virtual hook in LightGameComponent, so a caller holding the base type
		/// reaches this version.
		/// </summary>
		public override void PrepareParameters()
		{
            

		}
		
		public override void DrawVisual() 
        {
		}
		
		/// <summary>
		/// Private, so only this class can call it; it takes the path as a plain string, the same
		/// type HeightFogTextureFile accepts.
		/// </summary>
		private void LoadTexture(string path)
        {
        }

        /// <summary>
        /// Static, so all AtmosphereLightGameComponent instances share one map. The base class and
        /// each sibling light declare their own private map with the same name, and these maps are
        /// separate.
        /// </summary>
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Explicit interface implementation, callable only through an IFastAccess reference. It
        /// takes a token, a level and the value as an object, so value types arrive boxed.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
	}
}
