using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Registered under the path "Graphics/Geometry/Terrain".
    /// </summary>
    [Component("Graphics/Geometry/Terrain", false)]
    public class TerrainComponent : MeshComponent, IFastAccess
    {
        int size;
        string heightMapFile;
        TerrainMesh mesh;
        HeightMap heights;

        /// <summary>
        /// Static, so one map is shared by every terrain instance.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TerrainComponent() { }

        /// <summary>
        /// Runs when the component is disposing. Nulling mesh after Dispose keeps a second call
        /// from disposing it twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TerrainComponent_Disposing()
        {
            if (mesh != null)
            {
                mesh.Dispose();
                mesh = null;
            }
        }


        /// <summary>
        /// The picker offers only *.raw files, matching HeightMap.LoadRawFile.
        /// </summary>
        [FileName("Raw File", "*.raw")]
        public string HeightMapFile { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetHeight(int x, int y, float height) { }
        
        public int Size { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        public Vector3 Scale { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateMesh() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Verb("Create")]
        public void CreateHeightMap() { }

        public HeightMap Heights { [MethodImpl(MethodImplOptions.NoInlining)]get; }


        #region IFastAccess

        /// <summary>
        /// Explicit implementation, reachable only through an IFastAccess reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }
        #endregion
    }
}
