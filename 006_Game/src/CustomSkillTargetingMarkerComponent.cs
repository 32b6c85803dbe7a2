using Game;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
    internal abstract class CustomSkillTargetingMarkerComponent : Component
    {
        /// <summary>
        /// Configures this marker for the given skill, whose values may be used.
        /// </summary>
        public abstract void InitMarker(SkillComponent skill);
    }
}
