using Ixtarex.Aspects;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
    public abstract class BaseTagLightmapComponent : TagComponent, IFastAccess
    {
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Keeps only meshes whose type is exactly MeshComponent, dropping its other subclasses,
        /// plus any SpeedTree mesh type, subclasses included. The query is deferred and re-reads
        /// the components on each enumeration.
        /// </summary>
        public IEnumerable<MeshComponent> MeshComponents
        {
            get
            {
                // An unassigned entity yields an empty sequence, never null.
                if (!(base.Entity is UnassignedEntity))
                {
                    return (from mesh in base.Entity.GetComponents<MeshComponent>(true)
                            where mesh.GetType() == typeof(MeshComponent) || typeof(MeshSpeedTreeComponent).IsAssignableFrom(mesh.GetType())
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
