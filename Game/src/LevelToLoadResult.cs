/*
 * UI request response carrying a level argument string, set only within this assembly.
 */
using Ixtarex.Engine;

namespace Game
{
    public class LevelToLoadResult : UserInterfaceRequestResponse
    {
        private string m_lArgs;

        internal string lArgs { set { m_lArgs = value; } }
    }
}
