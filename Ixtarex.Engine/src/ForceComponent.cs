/*
 * Wraps a native particle force as a scene-node component, with a construct entry point resolved
 * from the running process and an explicit fast-access member. A static token map is shared by
 * every instance.
 */
using Ixtarex.Aspects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
  [Component("Graphics/Particles/Force", false)]
  [KeepInHeadlessMode(false)]
  public class ForceComponent : SceneNodeComponent, IFastAccess
  {
    private static Dictionary<FastTokenKey, int> __FastAccessMap;

    /// <summary>
    /// __Internal means the symbol comes from native code linked into the process itself.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ForceComponent_Construct")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern IntPtr ForceComponent_Construct();

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void ConstructNative()
    {
    }

    /// <summary>
    /// Explicit, so this is only reachable through an IFastAccess reference.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IFastAccess.SetFastValue(int token, int level, object value)
    {
    }
  }
}
