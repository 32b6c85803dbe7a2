/*
 * Hands skill handlers the elapsed time of one update, fixed at construction.
 */
namespace Game
{
    public class SkillUpdateEventArgs : SkillEventArgs
    {
        public float DeltaTime { get; private set; }

        public SkillUpdateEventArgs(float deltaTime)
        {
			DeltaTime = deltaTime;
        }
    }
}
