/*
 * Defines the omni light component, registered under "Graphics/Lighting/OmniLight". It has diffuse
 * color, intensity and attenuation, a start/end attenuation range marked with RadiusAttribute, an
 * ambient factor, optional specular, and a DEFAULT or SPECIAL kind. It overrides DrawVisual,
 * PrepareParameters and UpdateMeshList and adds ConstructMatrix. Unlike BoxLightGameComponent, it
 * declares no matrix field. Activation and light-manager registration come unchanged from
 * LightGameComponent.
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
	[Ixtarex.Engine.ComponentAttribute("Graphics/Lighting/OmniLight", false)]
	[ScriptableAttribute]
	public class OmniLightGameComponent : LightGameComponent, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Diffuse starts at intensity 1.0 with attenuation 0.
		/// </summary>
		private float intensity = 1.0f;
		private float diffuseAttenuation = 0.0f ;

        /// <summary>
        /// The range defaults to 0 through 10, unlike BoxLightGameComponent, whose uninitialized
        /// range starts at 0 through 0.
        /// </summary>
        private float attenuationStart = 0.0f;
		private float attenuationEnd = 10.0f;

		/// <summary>
		/// Ambient factor starts at 0 here but at 1.0 on DirectionalLightGameComponent; specular
		/// starts off with intensity 1.0.
		/// </summary>
		private float ambientFactor = 0.0f;
		private bool useSpecular;
		private float specIntensity=1.0f;
		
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
		
		[System.ComponentModel.Category("005.Diffuse")]
		[ScriptableAttribute]
		public float DiffuseAttenuation
		{
            set
            {
            }
		}
		
		/// <summary>
		/// Both ends of the range carry RadiusAttribute alongside their category.
		/// </summary>
		[System.ComponentModel.Category("010.Attenuation")]
        [Ixtarex.Util.RadiusAttribute]         
		[ScriptableAttribute]
		public float AttenuationStart
		{
            set
            {
            }
		}
		
		[System.ComponentModel.Category("010.Attenuation")]
        [Ixtarex.Util.RadiusAttribute]		         
		[ScriptableAttribute]
		public float AttenuationEnd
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
        
		[System.ComponentModel.Category("020.Specular")]
		[ScriptableAttribute]
		public bool UseSpecular
		{
            set
            {
            }
		}
		
		[System.ComponentModel.Category("020.Specular")]
		[ScriptableAttribute]
		public float SpecIntensity
		{
            set
            {
            }
		}
		
		/// <summary>
		/// A special omni light goes to the light manager's own list of special omni lights.
		/// </summary>
		public enum OmniLightType
		{
			DEFAULT,
			SPECIAL,
		}

		/// <summary>
		/// An auto-property of an enum type, so it starts at DEFAULT, the first member with value
		/// 0. Unlike the other settings, it has no ScriptableAttribute.
		/// </summary>
		[System.ComponentModel.Category("005.Diffuse")]
		public OmniLightType omniLightType { get; set; }
		
        // constructor
        public OmniLightGameComponent()
        {

        }
		
		public override void DrawVisual()
        {

		}
		
		public override void PrepareParameters()
		{			
		}
		    
		/// <summary>
		/// Public, so other code can call it directly.
		/// </summary>
		public void ConstructMatrix()
		{  
		}
		
		/// <summary>
		/// The caller's list is passed by reference, so changes made here would show in the
		/// caller's list.
		/// </summary>
		public override void UpdateMeshList(List<MeshComponent> mc)
		{			
        }

        /// <summary>
        /// Static map shared by all omni lights, separate from the same-named private maps of the
        /// base and sibling classes.
        /// </summary>
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
	}
}
