/*
 * Wraps a native geometry object built from a physics object's native handle and lets callers read
 * its triangles into memory they supply. The handle comes from the construct import and is held in
 * self, with the same InitSelf, dispose and handle-closing layout as the physics component
 * wrapper.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public class PhysicsObjectGeometry : IDisposable, INativeReference
	{
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectGeometry_Destruct(IntPtr self);

    /// <summary>
    /// Takes a physics object's handle and returns the handle of the new native geometry.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern IntPtr PhysicsObjectGeometry_Construct(IntPtr physicsObject);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern int PhysicsObjectGeometry_GetTriangleCount(IntPtr self);

    /// <summary>
    /// Writes triangle data into caller-provided memory at vertices; the separate count import
    /// reports how many triangles the object has.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectGeometry_GetTriangles(IntPtr self, IntPtr vertices);

    /// <summary>
    /// Internal, so only code in this assembly can create one, and only from a
    /// PhysicsObjectComponent.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal PhysicsObjectGeometry(PhysicsObjectComponent physicsObject) { }

    [TemplateIgnoreAttribute(true)]
    IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get; }

    protected event Action Disposing
    {
      [MethodImpl(MethodImplOptions.NoInlining)] add {}
      [MethodImpl(MethodImplOptions.NoInlining)] remove {}
    }

[MethodImpl(MethodImplOptions.NoInlining)]
    protected void InitSelf(IntPtr _self, bool autoDestroy = true)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CloseHandle()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IDisposable.Dispose()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void Dispose2(bool disposing)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void ConstructNative(IntPtr physicsObject)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetTriangles(IntPtr vertices)
    {
    }

    [TemplateIgnoreAttribute(true)]
    private IntPtr self;

    private Action disposing;

    private bool autoDestroy;

    private bool disposed;
	}
}
