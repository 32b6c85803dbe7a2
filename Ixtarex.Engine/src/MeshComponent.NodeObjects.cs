using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public partial class MeshComponent
    {
        MeshNodeObject nodeObject;

        /// <summary>
        /// The geometry the component builds itself (see MeshNodeObject), made on first use.
        /// </summary>
        public MeshNodeObject NodeObject
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return nodeObject ?? (nodeObject = new MeshNodeObject()); }
        }

        /// <summary>
        /// When set, the mesh made last of a node object is released as its mesh is made again,
        /// rather than the new part being added beside it.
        /// </summary>
        public bool AutoClearNodeObjects { get; set; }

        /// <summary>
        /// Makes the mesh of the node object from the items added to it since Alloc, drawn with
        /// its material; the positions stand as they are (an identity transform: they are the
        /// world's).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateNodeObjectTransformAsIdentity(MeshNodeObject nodeObject)
        {
            if (AutoClearNodeObjects && nodeObject.Mesh != null)
            {
                nodeObject.Mesh.Release();
                nodeObject.Mesh = null;
            }
            if (nodeObject.VertexCount == 0)
                return;

            IMeshPart<MeshNodeObject.Vertex> part = CreateMeshPart<MeshNodeObject.Vertex>(PrimitiveType.Triangles, nodeObject.VertexCount, nodeObject.IndexCount, nodeObject.Material);
            part.SetVertices(nodeObject.GetVertices());
            part.SetIndices(nodeObject.GetIndices());
            nodeObject.Mesh = new Mesh(this);
        }
    }
}
