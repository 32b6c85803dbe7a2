using System;
using Ixtarex.Aspects;
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Implements IDisposable, so whoever owns an instance should call Dispose when finished with
    /// it.
    /// </summary>
    public partial class PhysicsComponent : Ixtarex.Engine.Component, Ixtarex.Engine.ICollisionHandler, System.IDisposable, Ixtarex.Engine.INativeReference, Ixtarex.Aspects.IFastAccess
    {
    }
}
