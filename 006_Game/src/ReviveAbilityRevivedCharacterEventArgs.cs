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
    }

    class AnyRevivedCharacterEventArgs : RoutedEventArgs
    {
        public GameObject Reviver { get; set; }
        public GameObject RevivedCharacter { get; set; }
    }
}
