/*
 * Holds a condition string set through a setter; it is only stored.
 */
using Ixtarex.Engine;

namespace Game
{
    class PrePoolConditionComponent : Component
    {
        string conditionString;

        public string ConditionString
        {
            set { conditionString = value; }
        }
    }
}
