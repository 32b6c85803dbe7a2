using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The camera components that exist: each joins as it is created and leaves as it is
    /// destroyed.
    /// </summary>
    public class CameraComponentPool
    {
        public static readonly CameraComponentPool Instance = new CameraComponentPool();

        readonly List<CameraComponent> cameras = new List<CameraComponent>();

        public IEnumerable<CameraComponent> Cameras
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return cameras; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Add(CameraComponent camera)
        {
            cameras.Add(camera);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Remove(CameraComponent camera)
        {
            cameras.Remove(camera);
        }
    }
}
