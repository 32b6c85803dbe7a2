namespace Ixtarex.Engine
{
    // Enums of mesh buffers as the native mesh takes them (as their int value).

    /// <summary>
    /// What the elements of a mesh part draw; the value is the number of elements per primitive.
    /// </summary>
    public enum PrimitiveType
    {
        Undefined = 0
    }

    /// <summary>
    /// The attributes of a vertex, by the native engine's numbering.
    /// </summary>
    public enum VertexAttributes
    {
        Color0
    }

    /// <summary>
    /// The set of vertex attributes that a mesh part's vertices hold.
    /// </summary>
    public enum GlitchVertexDescriptor
    {
    }
}
