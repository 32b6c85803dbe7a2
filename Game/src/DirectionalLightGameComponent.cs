/*
 * Defines the directional light component, registered under "Graphics/Lighting/DirectionalLight".
 * It has diffuse color and intensity, a shadow color, an ambient factor, a direction vector, and
 * optional cloud shadowing driven by a texture with speed, tiling and intensity. Its settings are
 * set-only properties, and the cloud settings name the private field enableCloudShadows as their
 * EnabledIfAttribute condition. It overrides the base update, editor, draw, parameter and destroy
 * hooks and has a private LoadTexture helper. Registration with the light manager is inherited
 * from LightGameComponent.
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
	[Ixtarex.Engine.ComponentAttribute("Graphics/Lighting/DirectionalLight", false)]
	[ScriptableAttribute]
	public class DirectionalLightGameComponent : LightGameComponent, Ixtarex.Aspects.IFastAccess
	{		
		/// <summary>
		/// Intensity and ambient factor both start at 1.0, whereas OmniLightGameComponent starts
		/// its ambient factor at 0.
		/// </summary>
		private float intensity = 1.0f;
		private float ambientFactor = 1.0f;
		
		[System.ComponentModel.Category("005.Diffuse")]
		[ScriptableAttribute]
		public Ixtarex.Engine.Color Color
		{
            set
            {
            }

		}

		[System.ComponentModel.Category("005.Diffuse")]
		[ScriptableAttribute]
		public float Intensity
		{
            set
            {
            }

		}

		[System.ComponentModel.Category("008.Shadow")]
		[ScriptableAttribute]
		public Ixtarex.Engine.Color ShadowColor
		{
            set
            {
            }

		}

		[System.ComponentModel.Category("015.Ambient")]
		[ScriptableAttribute]
		public float AmbientFactor
		{
            set
            {
            }

		}
		
		/// <summary>
		/// Cloud shadowing starts off, with intensity 1.0, and cloudTexture stays null until
		/// something assigns it.
		/// </summary>
		private bool enableCloudShadows;      
		private float cloudIntensity=1.0f;
		private Texture cloudTexture;
		/// <summary>
		/// Public and explicitly initialized to null, so the cloud texture path starts unset.
		/// </summary>
		public string cloudTexturePath = null;
		
		[System.ComponentModel.Category("025.Cloud Shadowing")]
		public bool EnableCloudShadows
		{
            set
            {
            }

		}
        
		/// <summary>
		/// The condition names the field enableCloudShadows, not the property EnableCloudShadows.
		/// This property and the three after it also have no Category, unlike the diffuse, shadow
		/// and ambient settings.
		/// </summary>
		[Ixtarex.Util.FileNameAttribute("Textures","*.tga")]
		[Ixtarex.Util.EnabledIfAttribute("enableCloudShadows")]
		public string CloudsTextureFile
		{
            set
            {
            }

		}
		
		[Ixtarex.Util.EnabledIfAttribute("enableCloudShadows")]
		public Ixtarex.Engine.Vector2 CloudSpeed
		{
            set
            {
            }

		}
		
		[Ixtarex.Util.EnabledIfAttribute("enableCloudShadows")]
		public Ixtarex.Engine.Vector2 CloudTiling
		{
            set
            {
            }

		}
		
		[Ixtarex.Util.EnabledIfAttribute("enableCloudShadows")]
		public float CloudIntensity
		{
            set
            {
            }

		}
		
		/// <summary>
		/// Marked with TemplateIgnoreAttribute(true), as are the base's Order, OrderStr and
		/// ParentLightRigPath.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnoreAttribute(true)]
		public Texture CloudTexture
		{
            set
            {
            }

		}	
		

		/// <summary>
		/// Carries no attributes: no category, no ScriptableAttribute, no template marker.
		/// </summary>
		public Ixtarex.Engine.Vector3 Direction
		{
            set
            {
            }

		}
		
		
		public override void PrepareParameters()
		{
		}

		// do editor updates - maintain lighrig links
		public override void OnEditorUpdate()
		{

		}

		public override void OnUpdate()
		{


		}
		
		public override void DrawVisual()
		{

 
		}
		
		// when loading level
		protected override void OnDestroy()
		{
		}
		
		/// <summary>
		/// Private helper taking the texture path as a string, the same type CloudsTextureFile
		/// accepts.
		/// </summary>
		private void LoadTexture(string path)
		{
        }

        /// <summary>
        /// Static map shared by all directional lights, distinct from the same-named private maps
        /// in the other light classes.
        /// </summary>
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
	}
}
