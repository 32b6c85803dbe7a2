/*
 * Defines the box light component, registered under "Graphics/Lighting/BoxLight". It has two color
 * sets, each with a color, an intensity and a diffuse attenuation, plus gradient scale, offset and
 * attenuation range, and a fog switch. All of these are set-only properties. It overrides
 * OnUpdate, OnEditorUpdate, DrawVisual, PrepareParameters and UpdateMeshList, and carries a public
 * float matrix with a shared matrixSize for ConstructMatrix. Adding the light to the light
 * manager's scene lights on activation comes unchanged from LightGameComponent.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// Game Component, not used in game for data components unless MeshManager Support is needed
	/// </summary>
	[Ixtarex.Engine.ComponentAttribute("Graphics/Lighting/BoxLight", false)]
	[ScriptableAttribute]
	public class BoxLightGameComponent : LightGameComponent, Ixtarex.Aspects.IFastAccess
	{
        /// <summary>
        /// Both color sets start at intensity 1.0 and diffuse attenuation 0.
        /// </summary>
        private float intensity1 = 1.0f;
        private float diffuseAttenuation1;
		private float intensity2 = 1.0f;
		private float diffuseAttenuation2;

		/// <summary>
		/// No initializers here, so the four gradient floats start at 0 and useFog at false.
		/// </summary>
		private float scale;
		private float offset;
		private float attenuationStart;
		private float attenuationEnd;
		private bool useFog;

		/// <summary>
		/// Each of the six color-set properties names DontUseFog as its EnabledIfAttribute
		/// condition.
		/// </summary>
		[System.ComponentModel.Category("005.Color")]
		[Ixtarex.Util.EnabledIfAttribute("DontUseFog")]
		[ScriptableAttribute]
		public Ixtarex.Engine.Color Color1
		{
            set
            {
            }

		}

		[System.ComponentModel.Category("005.Color")]
		[Ixtarex.Util.EnabledIfAttribute("DontUseFog")]
		[ScriptableAttribute]
		public float Intensity1
		{
            set
            {
            }

		}
		
		[System.ComponentModel.Category("005.Color")]		
		[ScriptableAttribute]
		[Ixtarex.Util.EnabledIfAttribute("DontUseFog")]
		public float DiffuseAttenuation1
		{
            set
            {
            }

		}
		
        /// <summary>
        /// The second color set sits under 007.Color, a separate category from the first set's
        /// 005.Color.
        /// </summary>
        [System.ComponentModel.Category("007.Color")]
		[Ixtarex.Util.EnabledIfAttribute("DontUseFog")]
		[ScriptableAttribute]
		public Ixtarex.Engine.Color Color2
		{
            set
            {
            }

		}

		[System.ComponentModel.Category("007.Color")]
		[Ixtarex.Util.EnabledIfAttribute("DontUseFog")]
		[ScriptableAttribute]
		public float Intensity2
		{
            set
            {
            }

		}		

        [System.ComponentModel.Category("007.Color")]		
		[ScriptableAttribute]
		[Ixtarex.Util.EnabledIfAttribute("DontUseFog")]
		public float DiffuseAttenuation2
		{
            set
            {
            }

		}
		
		[System.ComponentModel.Category("010.Gradient")]
		[ScriptableAttribute]
		public float Scale
		{
            set
            {
            }

		}
		
		[System.ComponentModel.Category("010.Gradient")]
		[ScriptableAttribute]
		public float Offset
		{
            set
            {
            }

		}
		 
		[System.ComponentModel.Category("010.Gradient")]		
		[ScriptableAttribute]
		public float AttenuationStart
		{
            set
            {
            }

		}
		
		[System.ComponentModel.Category("010.Gradient")]		
		[ScriptableAttribute]
		public float AttenuationEnd
		{
            set
            {
            }

		}
	
		[System.ComponentModel.Category("025.Fog")]
		[ScriptableAttribute]
		public bool UseFog
		{
            set
            {
            }

		}
        
		/// <summary>
		/// Private get-only property returning the constant false; it reads no field.
		/// </summary>
		private bool DontUseFog
		{
            get
            {
                return false;
            }
		}

		// do editor updates - maintain lighrig links
		public override void OnEditorUpdate()
		{
		}

		/// <summary>
		/// Overrides the base per-update hook that LightGameComponent inherits from Component.
		/// </summary>
		public override void OnUpdate()
		{
		}
		       
		public override void DrawVisual()
		{
		}

		public override void PrepareParameters()
		{
		}
		    
		/// <summary>
		/// Public and not allocated in this class, so it stays null until some code assigns an
		/// array.
		/// </summary>
		public float[] matrix;
		/// <summary>
		/// Static and public, so all box lights share one value, 64 by default, and any code can
		/// change it.
		/// </summary>
		public static int matrixSize = 64;
		
		public void ConstructMatrix()
		{       
		}
		
		/// <summary>
		/// The list is a reference type, so any change made to it here is visible to the caller
		/// that passed it.
		/// </summary>
		public override void UpdateMeshList(List<MeshComponent> mc)
		{					
		}

        /// <summary>
        /// One static map shared by all box lights, separate from the base's and the sibling
        /// classes' private maps of the same name.
        /// </summary>
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Reachable only through an IFastAccess reference, as an explicit interface
        /// implementation.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
	}
}
