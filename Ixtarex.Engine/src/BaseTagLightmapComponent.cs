using Ixtarex.Aspects;
using Fast = Ixtarex.Aspects;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
    public abstract class BaseTagLightmapComponent : TagComponent, IFastAccess
    {
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Keeps only meshes whose type is exactly MeshComponent, dropping its other subclasses.
        /// The query is deferred and re-reads the components on each enumeration.
        /// </summary>
        public IEnumerable<MeshComponent> MeshComponents
        {
            get
            {
                // A component on no game object yields an empty sequence, never null.
                if (base.GameObject != null)
                {
                    return (from mesh in base.GameObject.Components.OfType<MeshComponent>()
                            where mesh.GetType() == typeof(MeshComponent)
                            select mesh);
                }
                return Enumerable.Empty<MeshComponent>();
            }
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            Fast.FastAccess.SetValue(this, token, level, value, __FastAccessMap);
        }
    }
}
