using Ixtarex.Util;
using Ixtarex.Sequences;
using Ixtarex.Engine;

namespace Game
{
    class RevivedCharacterEventArgs : SkillEventArgs
    {
        /// <summary>
        /// Settable from outside but readable only inside this class.
        /// </summary>
        public Ixtarex.Engine.GameObject RevivedCharacter { private get; set; }

        /// <summary>
        /// True when the reviver's player chose to revive (the ability is a player's, not the AI's).
        /// </summary>
        public bool Voluntary { private get; set; }

        /// <summary>
        /// The template of the revive ability.
        /// </summary>
        public Ixtarex.Templates.TObject SkillTemplate { private get; set; }

        /// <summary>
        /// The object of the reviving character.
        /// </summary>
        public Ixtarex.Engine.GameObject Owner { private get; set; }
    }

    class AnyRevivedCharacterEventArgs : RoutedEventArgs
    {
        public GameObject Reviver { get; set; }
        public GameObject RevivedCharacter { get; set; }
    }
}
