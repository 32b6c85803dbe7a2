/*
 * Declares the concrete light kinds on top of LightComponent. Each adds its own editor-visible
 * properties under a named Category, its own private name-to-token map and its own explicit
 * IFastAccess.SetFastValue. Because every class lists IFastAccess again in its base list, an
 * interface call on an instance binds to the most-derived class's implementation.
 * DominantDirectionalLightComponent extends the directional light: it forwards LightColor and
 * LightIntensity to the base setters that reach native code, and it hides LightUsage.
 * LightManagerComponent stands apart as a plain Component with a per-render hook.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Templates;
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Directional light component.
	/// </summary>
	[Scriptable]
	[Component("Graphics/Lighting/Directional Light", false)]
	public class DirectionalLightComponent : LightComponent, IFastAccess
	{
		// Constructors -----------------------------------------------------------

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DirectionalLightComponent() {}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DirectionalLightComponent(IntPtr sceneNode) {}

		// Properties -------------------------------------------------------------

		[Category("Directional Light")]
		public float DirectionalSpread
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {}
		}

		// IFastAccess ------------------------------------------------------------

		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>()
		{
			{new FastTokenKey("DirectionalLightComponent.PropertyDirectionalSpread", 0), 4},
		};

		/// <summary>
		/// Tokens here belong to this class's own dictionary. DirectionalSpread's 4 is a separate
		/// entry from the 4 that LightComponent's map gives to CastShadows.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) {}
	}

	/// <summary>
	/// Dominant directional light component.
	/// </summary>
	[Scriptable]
	[Component("Graphics/Lighting/Dominant Directional Light", true)]
	public class DominantDirectionalLightComponent : DirectionalLightComponent, IFastAccess
	{
		private Usage _internalUsage = Usage.Static;

		// Constructors -----------------------------------------------------------

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DominantDirectionalLightComponent() {}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DominantDirectionalLightComponent(IntPtr sceneNode) {}

		// Properties -------------------------------------------------------------

		[Browsable(false)]
		[TemplateIgnore(true)]
		public new Usage LightUsage
		{
			// The new modifier hides the base property instead of overriding it. Assignment
			// through a LightComponent reference calls the base setter, while assignment through
			// this type calls this one. Browsable(false) keeps it out of property grids.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {}
		}

		[Scriptable]
		[Category("General")]
		public override Color LightColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// base. makes a non-virtual call, so the value reaches LightComponent's setter and
				// then SetLightColor and native code. Writing LightColor = value here would call
				// this override again and recurse forever.
				base.LightColor = value;
			}
		}

		[Scriptable]
		[Category("General")]
		public override float LightIntensity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Non-virtual call into the base setter, which forwards to SetLightIntensity. Only
				// the setter is overridden, so reading LightIntensity still uses the base getter
				// that queries native code.
				base.LightIntensity = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ApplyIntensity(Color color, float intensity) {}

		// Events -----------------------------------------------------------------

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnActivate() {}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnDeactivate() {}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLoadScene(object x) {}

		// IFastAccess ------------------------------------------------------------

		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>()
		{
			{new FastTokenKey("DominantDirectionalLightComponent.PropertyLightUsageSet", 0), 0},
			{new FastTokenKey("DominantDirectionalLightComponent.PropertyLightColor", 0), 1},
			{new FastTokenKey("DominantDirectionalLightComponent.PropertyLightIntensity", 0), 2},
			{new FastTokenKey("DominantDirectionalLightComponent.PropertyLightUsage", 0), 3},
		};

		/// <summary>
		/// This map numbers its own tokens from 0. It has separate keys for PropertyLightUsageSet
		/// and PropertyLightUsage.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) {}
	}

	/// <summary>
	/// Point light component.
	/// </summary>
	[Scriptable]
	[Component("Graphics/Lighting/Point Light", false)]
	public class PointLightComponent : LightComponent, IFastAccess
	{
		// Constructors -----------------------------------------------------------

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointLightComponent() {}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointLightComponent(IntPtr sceneNode) {}

		// Properties -------------------------------------------------------------

		[Category("Point Light")]
		public float PointRadius
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {}
		}
		
		// IFastAccess ------------------------------------------------------------

		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>()
		{
			{new FastTokenKey("PointLightComponent.PropertyPointRadius", 0), 4},
		};

		/// <summary>
		/// The single token, 4, for PointRadius is looked up in this class's dictionary, not the
		/// base one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) {}

	}

	/// <summary>
	/// Spot light component.
	/// </summary>
	[Scriptable]
	[Component("Graphics/Lighting/Spot Light", false)]
	public class SpotLightComponent : LightComponent, IFastAccess
	{
		// Constructors -----------------------------------------------------------

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SpotLightComponent() {}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SpotLightComponent(IntPtr sceneNode) {}

		// Properties -------------------------------------------------------------

		[Category("Spot Light")]
		public float OuterConeAngle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {}
		}

		[Category("Spot Light")]
		public float InnerConeAngle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {}
		}

		[Category("Spot Light")]
		public float SoftShadowRadius
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {}
		}

		// IFastAccess ------------------------------------------------------------

		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>()
		{
			{new FastTokenKey("SpotLightComponent.PropertyOuterConeAngle", 0), 4},
			{new FastTokenKey("SpotLightComponent.PropertyInnerConeAngle", 0), 5},
		};

		/// <summary>
		/// Outer and inner cone angles take tokens 4 and 5. SoftShadowRadius has no entry in this
		/// class's map.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) {}

	}

	/// <summary>
	/// Area light component.
	/// </summary>
	[Scriptable]
	[Component("Graphics/Lighting/Area Light", false)]
	public class AreaLightComponent : LightComponent, IFastAccess
	{
		// Constructors -----------------------------------------------------------

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AreaLightComponent() {}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AreaLightComponent(IntPtr sceneNode) {}

		// Properties -------------------------------------------------------------

		[Category("General")]
		public override float LightIntensity
		{
			// Only the setter is overridden, so reads of LightIntensity on an area light still go
			// through LightComponent's getter to native code.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {}			
		}

		[Category("Area Light")]
		public float Width
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {}
		}

		[Category("Area Light")]
		public float Height
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {}
		}

		// IFastAccess ------------------------------------------------------------

		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>()
		{
			{new FastTokenKey("AreaLightComponent.PropertyAreaWidth", 0), 4},
			{new FastTokenKey("AreaLightComponent.PropertyAreaHeight", 0), 5},
		};

		/// <summary>
		/// Width and Height map to tokens 4 and 5 under the keys PropertyAreaWidth and
		/// PropertyAreaHeight, which do not match the property names.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) {}
	}

	/// <summary>
	/// Derives from Component, not LightComponent or SceneNodeComponent, so none of the native
	/// light accessors are available on it.
	/// </summary>
	[Component("Graphics/LightManager", true)]
	public class LightManagerComponent : Component, IFastAccess
	{
		// Attributes -------------------------------------------------------------

		private float lastIntensity1;

		// Constructors -----------------------------------------------------------

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LightManagerComponent() {}

		// Special functions ------------------------------------------------------

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetMaterialParameters(
			Vector3 position,
			Color color,
			float intensity
			) {}

		// Functions --------------------------------------------------------------

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnBeforeRender(RenderInfo renderInfo) {}

		// IFastAccess ------------------------------------------------------------

		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>()
		{
			{new FastTokenKey("LightManagerComponent.PropertyLightDebugEnabled", 0), 0},
		};

		/// <summary>
		/// Explicit IFastAccess implementation for this class. Its map has one entry, token 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) {}
	}
}
