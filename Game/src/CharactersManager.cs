using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Sits on the level's gameplay object and lists the characters of the running level for its
    /// users (the visibility providers, the destructibles).
    /// </summary>
    [Component("Gameplay/Characters Manager", false)]
    class CharactersManager : Component
    {
        /// <summary>
        /// The characters of the level now.
        /// </summary>
        public List<CharacterComponent> CharactersCollection
        {
            get { return World.Root.GetComponentsInChildren<CharacterComponent>().ToList(); }
        }
    }
}
