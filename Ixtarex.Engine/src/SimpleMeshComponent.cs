/*
 * Builds one mesh part whose vertices have the struct type T. CreateMesh records the primitive
 * type, counts and material, then creates the part from them. SetVertices, SetIndices and
 * PrimitiveCount then pass data to that part. IFastAccess levels 2 to 5 can set the recorded
 * values, which does not rebuild the part, and other levels go to the base.
 */
namespace Ixtarex.Engine
{
    using System;
    using Ixtarex.Aspects;

    /// <summary>
    /// Uses a SimpleMesh under the hood
    /// </summary>
    [Component("Graphics/Geometry/SimpleMesh", true)]
    public partial class SimpleMeshComponent<T> : MeshComponent, IFastAccess
        where T : struct
    {
        private PrimitiveType m_Primitive;
        private int m_VertexCount;
        private int m_IndexCount;
        private Material material;
        /// <summary>
        /// Null until CreateMesh runs; replaced by each later CreateMesh call.
        /// </summary>
        private IMeshPart<T> meshPart;

        #region API

        public SimpleMeshComponent() : base(SimpleMeshCreate())
        {
        }

        /// <summary>
        /// indexCount defaults to 0 and material to null. The properties are set before the part is
        /// created because CreateMeshPart reads them back.
        /// </summary>
        public void CreateMesh(PrimitiveType primitive, int vertexCount, int indexCount = 0, Material material = null)
        {
            this.Primitive = primitive;
            this.VertexCount = vertexCount;
            this.IndexCount = indexCount;
            this.Material = material;
            meshPart = CreateMeshPart<T>(Primitive, VertexCount, IndexCount, Material);
        }

        #endregion API

        #region Utilities


        protected void SetVertices(T[] vertices)
        {
            // Does nothing until CreateMesh has created the part.
            meshPart?.SetVertices(vertices);
        }

        protected void SetIndices(ushort[] indices)
        {
            // Null arrays are ignored, and so is any call made before CreateMesh.
            if (indices != null)
            {
                meshPart?.SetIndices(indices);
            }
        }
        /// <summary>
        /// Same rules as the ushort overload, for 32-bit indices.
        /// </summary>
        protected void SetIndices(int[] indices)
        {
            if (indices != null)
            {
                meshPart?.SetIndices(indices);
            }
        }


        #endregion Utilities

        #region Properties
        public PrimitiveType Primitive
        {
            get { return m_Primitive; }
            // Private setter; outside code changes it only through CreateMesh or IFastAccess level
            // 2.
            private set { m_Primitive = value; }
        }

        public int VertexCount
        {
            get { return m_VertexCount; }
            private set { m_VertexCount = value; }
        }

        public int IndexCount
        {
            get { return m_IndexCount; }
            private set { m_IndexCount = value; }
        }

        public Material Material
        {
            get { return material; }
            private set { material = value; }
        }

        protected int PrimitiveCount
        {
            set
            {
                // Requires CreateMesh to have run first; with no part this throws
                // NullReferenceException.
                meshPart.PrimitiveCount = value;
            }
        }

        #endregion Properties

        #region IFastAccess implementation
        private static System.Collections.Generic.Dictionary<FastTokenKey, Int32> __FastAccessMap;
        void IFastAccess.SetFastValue(Int32 token, Int32 level, System.Object value)
        {
            if (level == 0)
            {
            }
            else if (level == 1)
            {
            }
            else if (level == 2)
            {
                switch (token)
                {
                    // Unboxing casts: the value must be boxed as exactly this type, or the cast
                    // throws. Only token 0 is handled at each level.
                    case 0: Primitive = (PrimitiveType)value; break;
                }
            }
            else if (level == 3)
            {
                switch (token)
                {
                    case 0: VertexCount = (Int32)value; break;
                }
            }
            else if (level == 4)
            {
                switch (token)
                {
                    case 0: IndexCount = (Int32)value; break;
                }
            }
            else if (level == 5)
            {
                switch (token)
                {
                    case 0: Material = (Material)value; break;
                }
            }
            else
            {
                // Levels above 5 are forwarded to the base mesh component.
                base.SetFastValue(token, level, value);
            }
        }
        #endregion IFastAccess implementation

    }
}
