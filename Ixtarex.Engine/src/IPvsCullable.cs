namespace Ixtarex.Engine
{
    /// <summary>
    /// An object that the potentially visible set shows or hides by the visibility of its scene
    /// node.
    /// </summary>
    public interface IPvsCullable
    {
        INativeReference CullableNode { get; }

        bool CullableVisible { set; }
    }
}
