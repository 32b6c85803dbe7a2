using System.Collections.Generic;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// The tags of a room, each a string such as "mode=ranked", read from the finder's "tags" JSON array.
    /// </summary>
    public class TagsObject : List<string>
    {
    }
}
