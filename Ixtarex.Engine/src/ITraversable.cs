using System.Collections.Generic;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A node of a tree that can be walked through its children.
    /// </summary>
    public interface ITraversable<T>
    {
        IEnumerable<T> Children { get; }
    }
}
