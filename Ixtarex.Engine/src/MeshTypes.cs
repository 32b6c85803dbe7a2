namespace Ixtarex.Engine
{
    // Enums of mesh buffers as the native mesh takes them (as their int value).

    /// <summary>
    /// What the elements of a mesh part draw; the value is the number of elements per primitive.
    /// </summary>
    public enum PrimitiveType
    {
        Undefined = 0,
        Points = 1,
        Lines = 2,
        Triangles = 3
    }

    /// <summary>
    /// The attributes of a vertex, by the native engine's numbering.
    /// </summary>
    public enum VertexAttributes
    {
        Color0
    }

    /// <summary>
    /// The streams of a mesh's vertex pool that MeshComponent.AddVertexAttrib fills.
    /// </summary>
    public enum VertexAttrib
    {
        Position,
        Normal,
        Color
    }

    /// <summary>
    /// The set of vertex attributes that a mesh part's vertices hold, one bit an attribute.
    /// </summary>
    [System.Flags]
    public enum GlitchVertexDescriptor
    {
        Position = 1,
        Normal = 2,
        Color0 = 4,
        TexCoord0 = 8,
        CustomData0 = 16
    }
}
