/*
 * Wraps a native light as a scene-node component. Its externs reach entry points in the running
 * process for the light's type, colors, intensity, radius and attenuation, each taking the native
 * object's pointer as its first argument. Colors and the attenuation vector travel through pointer
 * arguments, while intensity, radius and type pass directly as a float or an enum. Direction is
 * worked out on the managed side from the owning object's world rotation, without any native call.
 */
using Ixtarex.Aspects;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
  [Component("Graphics/Lighting/Embedded Light", true)]
  [KeepInHeadlessMode(false)]
  public class EmbeddedLightComponent : SceneNodeComponent, IFastAccess
  {
    /// <summary>
    /// Static, so one token map is shared by every light rather than held per instance.
    /// </summary>
    private static Dictionary<FastTokenKey, int> __FastAccessMap;

    /// <summary>
    /// Only 0 and 2 have names. A raw 1 from the native getter is still a valid LightType with no
    /// name, so code that switches on Type needs a default branch.
    /// </summary>
    public enum LightType
    {
      Point = 0,
      Directional = 2
    }

    private float Radius
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    private float ConstantAttenuation
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    private float LinearAttenuation
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    private float QuadraticAttenuation
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedLightComponent_Construct")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern IntPtr EmbeddedLightComponent_Construct();

    /// <summary>
    /// The enum comes back directly, so whatever int native returns becomes a LightType with no
    /// check that it is a named member.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedLightComponent_GetType")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern EmbeddedLightComponent.LightType EmbeddedLightComponent_GetType(IntPtr self);

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void ConstructNative()
    {
    }

    protected Vector3 Attenuation_private
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public Color DiffuseColor
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    /// <summary>
    /// Color is not returned by value: the caller passes the address of storage as ret for native
    /// to fill. The matching setter takes the new color's address in the same way.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedLightComponent_GetDiffuseColor")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedLightComponent_GetDiffuseColor(IntPtr self, IntPtr ret);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedLightComponent_SetDiffuseColor")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedLightComponent_SetDiffuseColor(IntPtr self, IntPtr value);

    /// <summary>
    /// The way the light shines: its object's front, turned as the object is in the world.
    /// </summary>
    public Vector3 Direction
    {
      // The object's front vector is rotated by its world rotation on every read, so the result
      // follows the object as it turns. With the identity rotation the result is Vector3.Front
      // itself.
      get { return GameObject.WorldRotation * Vector3.Front; }
    }

    public float Intensity
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedLightComponent_GetIntensity")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern float EmbeddedLightComponent_GetIntensity(IntPtr self);

    /// <summary>
    /// Intensity passes as a plain float in both directions, unlike the colors, which go through
    /// pointers.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedLightComponent_SetIntensity")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedLightComponent_SetIntensity(IntPtr self, float value);

    public Color SpecularColor
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    /// <summary>
    /// Explicit, so fast-access writes reach this light only through an IFastAccess reference.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IFastAccess.SetFastValue(int token, int level, object value)
    {
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedLightComponent_GetSpecularColor")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedLightComponent_GetSpecularColor(IntPtr self, IntPtr ret);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedLightComponent_SetSpecularColor")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedLightComponent_SetSpecularColor(IntPtr self, IntPtr value);

    /// <summary>
    /// Attenuation travels as a single Vector3 through pointer arguments, like the colors: the
    /// getter fills storage at ret, and the setter reads the value at its address.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedLightComponent_GetAttenuation_private")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedLightComponent_GetAttenuation_private(IntPtr self, IntPtr ret);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedLightComponent_SetAttenuation_private")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedLightComponent_SetAttenuation_private(IntPtr self, IntPtr value);

    protected float Radius_private
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    /// <summary>
    /// Radius crosses as a plain float, separately from the attenuation vector.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedLightComponent_GetRadius_private")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern float EmbeddedLightComponent_GetRadius_private(IntPtr self);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedLightComponent_SetRadius_private")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedLightComponent_SetRadius_private(IntPtr self, float value);

    public EmbeddedLightComponent.LightType Type
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    /// <summary>
    /// The enum is passed as its int, so LightType.Directional reaches native as 2 and
    /// LightType.Point as 0.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedLightComponent_SetType")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedLightComponent_SetType(IntPtr self, EmbeddedLightComponent.LightType value);
  }
}
