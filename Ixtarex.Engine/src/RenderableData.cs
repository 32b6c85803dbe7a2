using System.Linq;

namespace Ixtarex.Engine
{
    /// <summary>
    /// What an object draws with: the materials and meshes of its mesh components, in their order,
    /// and the model they come from. The object's arrays start with the model's own instances; a
    /// writer that must not reach the model puts a clone in the object's array first.
    /// </summary>
    public class RenderableData
    {
        public Material[] Materials;
        public Mesh[] Meshes;
        public RenderableData RootModel;

        RenderableData()
        {
        }

        public RenderableData(GameObject gameObject)
        {
            MeshComponent[] meshComponents = gameObject.Components.OfType<MeshComponent>().ToArray();
            RootModel = new RenderableData { Materials = meshComponents.SelectMany(mesh => mesh.Materials).ToArray(), Meshes = meshComponents.Select(mesh => new Mesh(mesh)).ToArray() };
            Materials = (Material[])RootModel.Materials.Clone();
            Meshes = (Mesh[])RootModel.Meshes.Clone();
        }
    }

    /// <summary>
    /// A mesh of a model, as the mesh component that draws it.
    /// </summary>
    public class Mesh
    {
        public MeshComponent Component { get; private set; }

        public Mesh(MeshComponent component)
        {
            Component = component;
        }

        /// <summary>
        /// A mesh of its own for one object drawn from the model, in place of the model's.
        /// </summary>
        public Mesh Clone(RenderableData model)
        {
            return new Mesh(Component);
        }

        /// <summary>
        /// The mesh is let go: its component drops the geometry.
        /// </summary>
        public void Release()
        {
            Component.RemoveMesh();
        }
    }
}
