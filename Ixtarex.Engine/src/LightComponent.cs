/*
 * Wraps a native light object in managed properties. ConstructNative creates the native instance
 * and passes the returned handle to InitSelf. After that, each accessor forwards to a Cdecl entry
 * point bound from the host process, passing ((INativeReference)this).Self as the first argument.
 * Property setters that reach native code go through the public Set* methods, so assigning a
 * property and calling the matching method end in the same native call. Struct results come back
 * through caller-supplied out pointers, while scalars are returned directly.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Templates;
using System.ComponentModel;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Abstract, so only the derived light classes are created; each one inherits the native
	/// accessors declared here.
	/// </summary>
	[Scriptable]
	public abstract class LightComponent : SceneNodeComponent, IFastAccess
	{
		private float lightFillAO;
		private bool hasPriority;
		private bool noTransition;
		private Usage lightUsage = Usage.Static;
		private float transitionSpeed = 1.0f;

		// Interop ----------------------------------------------------------------

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr LightComponent_Construct();
		/// <summary>
		/// "__Internal" binds these entry points from the running executable rather than a separate
		/// native library. The LightType argument is marshalled as its underlying int, so the
		/// numbers in the enum are what native code receives.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetLightType_private(IntPtr self, Ixtarex.Engine.LightComponent.LightType lightType);
		/// <summary>
		/// Nothing is returned by value here: native code writes the direction into the memory ret
		/// points at. The caller must pass a buffer at least as large as the type native code
		/// writes.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_GetDirection_private(IntPtr self, IntPtr ret);
		/// <summary>
		/// Like the direction getter, this writes the color through ret, so ret must point at
		/// storage sized for a Color.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_GetLightColor(IntPtr self, IntPtr ret);
		/// <summary>
		/// Native code reads the color through the pointer, so the memory must stay valid for the
		/// whole call.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetLightColor(IntPtr self, IntPtr color);
		/// <summary>
		/// Scalar results come back directly as the return value, with no out pointer, unlike the
		/// Color and direction getters.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float LightComponent_GetLightRadius(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetLightRadius(IntPtr self, float radius);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float LightComponent_GetLightIntensity(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetLightIntensity(IntPtr self, float intensity);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float LightComponent_GetRadiosityMultiplier(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetRadiosityMultiplier(IntPtr self, float multiplier);
		/// <summary>
		/// UnmanagedType.U1 makes the bool one byte instead of the default four-byte Win32 BOOL.
		/// The native side must use the same one-byte layout, or the value read will be garbage.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool LightComponent_GetCastShadows(IntPtr self);
		/// <summary>
		/// The same one-byte bool layout applies to parameters; the get and set pairs for
		/// GenerateLightMask and DisableDirectLighting below follow it too.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetCastShadows(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool castShadows);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool LightComponent_GetGenerateLightMask(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetGenerateLightMask(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool generateLightMask);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool LightComponent_GetDisableDirectLighting(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetDisableDirectLighting(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool disableDirectLighting);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float LightComponent_GetPointRadius(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetPointRadius(IntPtr self, float pointRadius);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float LightComponent_GetConeAngle(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetConeAngle(IntPtr self, float coneAngle);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float LightComponent_GetInnerConeAngle(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetInnerConeAngle(IntPtr self, float innerConeAngle);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float LightComponent_GetDirectionalSpread(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetDirectionalSpread(IntPtr self, float directionalSpread);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float LightComponent_GetAreaWidth(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetAreaWidth(IntPtr self, float width);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float LightComponent_GetAreaHeight(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LightComponent_SetAreaHeight(IntPtr self, float height);

		// Properties -------------------------------------------------------------

		public enum LightType
		{
			/// <summary>
			/// The explicit numbers are part of the native contract through SetLightType_private.
			/// Reordering or renumbering these members changes which light kind native code
			/// creates.
			/// </summary>
			Point = 0,
			Spot = 1,
			Directional = 2,
			Area = 3,
		}

		/// <summary>
		/// Usage values never go to native code in this class.
		/// </summary>
		public enum Usage
		{
			/// <summary>
			/// Static is 0, so a default or zero-initialised Usage reads as Static.
			/// </summary>
			Static = 0,
			Dynamic = 1,
		}

		/// <summary>
		/// Category only groups the property in a System.ComponentModel property grid. The property
		/// is virtual so DominantDirectionalLightComponent can intercept assignments before they
		/// reach SetLightColor.
		/// </summary>
		[Category("General")]
		public virtual Color LightColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetLightColor(value); }
		}

		[Category("General")]
		public float LightRadius
		{
			// Each read asks native code for the value, with no managed cache. A radius changed on
			// the native side shows up here on the next read.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return LightComponent_GetLightRadius(((INativeReference)this).Self); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetLightRadius(value); }
		}

		/// <summary>
		/// Derived classes override only the setter, so for them reads still go through this getter
		/// to native code.
		/// </summary>
		[Category("General")]
		public virtual float LightIntensity
		{
			// Reads the current value from native code on every access, the same as LightRadius.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return LightComponent_GetLightIntensity(((INativeReference)this).Self); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetLightIntensity(value); }			
		}
		
		[Category("General")]
		public float RadiosityMultiplier
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return LightComponent_GetRadiosityMultiplier(((INativeReference)this).Self); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetRadiosityMultiplier(value); }
		}		

		[Category("General")]
		public bool CastShadows
		{
			// The bool crosses the boundary as a single byte because of the U1 return marshalling
			// on the extern.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return LightComponent_GetCastShadows(((INativeReference)this).Self); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetCastShadows(value); }
		}	
		
		[Category("General")]
		public float LightFillAO
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {}
		}
		[Category("General")]
		public bool HasPriority
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {}		
		}	
		
		[Category("General")]
		public bool NoTransition
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {}			
		}		
		
		[Category("General")]
		public virtual Usage LightUsage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {}
		}	
		
		[Category("General")]
		public float TransitionSpeed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {}
		}
		
		/// <summary>
		/// A getter-only auto-property can be assigned only in LightComponent's own constructors or
		/// initializer. Derived classes cannot set it.
		/// </summary>
		public override AxisBox3 WorldBoundingBox { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		// -------------------------------------------------------------------------

		[MethodImpl(MethodImplOptions.NoInlining)]
		override protected void ConstructNative() { InitSelf(LightComponent_Construct()); }
		/// <summary>
		/// Protected, so only derived classes choose the native light kind. The value passes
		/// straight through to native code as the enum's int.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetLightType_private(Ixtarex.Engine.LightComponent.LightType lightType) { LightComponent_SetLightType_private(((INativeReference)this).Self, lightType); }
		/// <summary>
		/// &amp;color is the address of the by-value parameter, which is a stack copy. The pointer
		/// is valid only until this method returns, so native code must copy the color rather than
		/// keep the pointer. The method needs compilation with unsafe code enabled.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLightColor(Color color) { unsafe { LightComponent_SetLightColor(((INativeReference)this).Self, (IntPtr)(&color)); } }
		/// <summary>
		/// Like the other Set* methods, this does no range checking on the managed side. Whatever
		/// float is passed reaches native code unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLightRadius(float radius) { LightComponent_SetLightRadius(((INativeReference)this).Self, radius); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLightIntensity(float intensity) { LightComponent_SetLightIntensity(((INativeReference)this).Self, intensity); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetRadiosityMultiplier(float multiplier) { LightComponent_SetRadiosityMultiplier(((INativeReference)this).Self, multiplier); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetCastShadows([MarshalAs(UnmanagedType.U1)] bool castShadows) { LightComponent_SetCastShadows(((INativeReference)this).Self, castShadows); }
		/// <summary>
		/// Generate-light-mask and disable-direct-lighting have no managed property, so these
		/// methods are the only managed way to set them. Their tokens do appear in the fast-access
		/// map.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetGenerateLightMask([MarshalAs(UnmanagedType.U1)] bool generateLightMask) { LightComponent_SetGenerateLightMask(((INativeReference)this).Self, generateLightMask); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetDisableDirectLighting([MarshalAs(UnmanagedType.U1)] bool disableDirectLighting) { LightComponent_SetDisableDirectLighting(((INativeReference)this).Self, disableDirectLighting); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPointRadius(float pointRadius) { LightComponent_SetPointRadius(((INativeReference)this).Self, pointRadius); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetConeAngle(float coneAngle) { LightComponent_SetConeAngle(((INativeReference)this).Self, coneAngle); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetInnerConeAngle(float innerConeAngle) { LightComponent_SetInnerConeAngle(((INativeReference)this).Self, innerConeAngle); }
		/// <summary>
		/// SetDirectionalSpread, SetPointRadius, the cone-angle setters and the area-size setters
		/// live on the base class, so any light kind can call them. Which native light type honours
		/// each one is decided on the native side.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetDirectionalSpread(float directionalSpread) { LightComponent_SetDirectionalSpread(((INativeReference)this).Self, directionalSpread); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetAreaWidth(float width) { LightComponent_SetAreaWidth(((INativeReference)this).Self, width); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetAreaHeight(float height) { LightComponent_SetAreaHeight(((INativeReference)this).Self, height); }

		// IFastAccess ------------------------------------------------------------

		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>()
		{
			{new FastTokenKey("LightComponent.PropertyLightColor", 0), 0},
			{new FastTokenKey("LightComponent.PropertyLightRadius", 0), 1},
			{new FastTokenKey("LightComponent.PropertyLightIntensity", 0), 2},
			{new FastTokenKey("LightComponent.PropertyRadiosityMultiplier", 0), 3},
			{new FastTokenKey("LightComponent.PropertyCastShadows", 0), 4},
			{new FastTokenKey("LightComponent.PropertyGenerateLightMask", 0), 8},
			{new FastTokenKey("LightComponent.PropertyDisableDirectLighting", 0), 10},
		};

		/// <summary>
		/// Explicit implementation, reachable only through an IFastAccess reference.
		/// __FastAccessMap above pairs each qualified property name, with 0 in the key's second
		/// field, with an int token. The tokens are not contiguous (5–7 and 9 are absent), and a
		/// duplicate key would throw while the static initializer runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) {}
	}
}
