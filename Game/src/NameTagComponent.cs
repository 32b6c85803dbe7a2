/*
 * Holds a name tag string on a tag component; it is only stored.
 */
using Ixtarex.Engine;

namespace Game
{
    class NameTagComponent : TagComponent
    {
        string nameTag;

        public string NameTag
        {
            set { nameTag = value; }
        }
    }
}
