using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
    /// <summary>
    /// An object's own random source: what draws for the object (its AI's spread) uses it rather
    /// than the level's shared one (GameplayComponent.globalRandom).
    /// </summary>
    [Component("Gameplay/Random Generator", false)]
    class RandomGeneratorComponent : Component
    {
        [TemplateIgnore]
        public GameRandom random { get; } = new GameRandom();
    }
}
