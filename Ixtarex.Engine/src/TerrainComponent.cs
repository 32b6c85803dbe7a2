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
        Vector3 scale = Vector3.One;

        /// <summary>
        /// Static, so one map is shared by every terrain instance.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TerrainComponent() { Disposing += TerrainComponent_Disposing; }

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
        /// Setting it reads the heights from the file (found in the data paths, else as given) and
        /// builds the mesh of them.
        /// </summary>
        [FileName("Raw File", "*.raw")]
        public string HeightMapFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return heightMapFile; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                heightMapFile = value;
                heights = new HeightMap();
                heights.LoadRawFile(GameApplication.FindDataFile(value) ?? value);
                size = heights.Size;
                UpdateMesh();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetHeight(int x, int y, float height)
        {
            heights.SetHeight(x, y, height);
            if (mesh != null)
                mesh.SetHeight(x, y, height);
        }
        
        /// <summary>
        /// The number of heights on a side, used by CreateHeightMap.
        /// </summary>
        public int Size
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return size; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { size = value; }
        }

        /// <summary>
        /// The size of a cell (x, z) and of a height of 1 (y).
        /// </summary>
        public Vector3 Scale
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return scale; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                scale = value;
                if (mesh != null)
                    mesh.UpdateVertices();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateMesh()
        {
            if (heights == null)
                return;
            if (mesh == null)
                mesh = new TerrainMesh(this);
            mesh.Rebuild();
        }

        /// <summary>
        /// A flat height map of Size heights a side, and its mesh.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Verb("Create")]
        public void CreateHeightMap()
        {
            heights = new HeightMap(size);
            UpdateMesh();
        }

        public HeightMap Heights { [MethodImpl(MethodImplOptions.NoInlining)]get { return heights; } }


        #region IFastAccess

        /// <summary>
        /// Explicit implementation, reachable only through an IFastAccess reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }
        #endregion
    }
}
