using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A material that one mesh holds as its own (MeshComponent.MaterialInstance): a wrapper of
    /// the mesh's clone of the material it was made from, so its parameters reach no other user.
    /// </summary>
    public class MaterialInstance : Material
    {
        public MaterialInstance(Material material) : base(material)
        {
        }
    }
}
