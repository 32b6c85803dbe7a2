using System.Collections.Generic;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Values a method hands back together; a method block calls the class's First on it to
    /// take the one it passes on.
    /// </summary>
    public class ValueCollection : List<object>
    {
    }
}
