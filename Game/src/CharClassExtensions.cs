/*
 * Declares one shared read-only array of CharacterComponent.CharClass values.
 */
using Ixtarex.Engine;

namespace Game
{
    public static class CharClassExtensions
    {
        public static readonly CharacterComponent.CharClass[] ChampionsClasses;
    }
}
