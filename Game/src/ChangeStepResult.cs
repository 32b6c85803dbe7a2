/*
 * UI request response carrying a step string, set only within this assembly.
 */
using Ixtarex.Engine;

namespace Game
{
    public class ChangeStepResult : UserInterfaceRequestResponse
    {
        private string m_step;

        internal string Step { set { m_step = value; } }
    }
}
