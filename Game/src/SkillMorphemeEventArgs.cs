/*
 * Carries a track name and an event name, and both can be set freely.
 */
namespace Game
{
    public class SkillMorphemeEventArgs : SkillEventArgs
    {
        public string TrackName { set; get; }
        public string EventName { set; get; }
    }
}
