using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// The boundaries of a character's target range, on the object its marker shows the range
    /// with; shown while the component is enabled (the AI controller disables it when it hides
    /// the tactical mode's markers).
    /// </summary>
    [Component("Character/Range Boundaries")]
    class RangeBoundariesComponent : Component
    {
    }
}
