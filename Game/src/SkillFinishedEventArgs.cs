/*
 * Tells skill handlers whether the skill ended by interruption; the value is fixed at
 * construction.
 */
namespace Game
{
    public class SkillFinishedEventArgs : SkillEventArgs
    {
        public bool Interrupted { get; private set; }

        public SkillFinishedEventArgs(bool interrupted)
        {
            Interrupted = interrupted;
        }
    }
}
