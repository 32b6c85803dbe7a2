using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// The markers a character shows when it is given commands (the AI controller's tactical
    /// mode): the object showing its target range is set in the template.
    /// </summary>
    [Component("Character/Character Marker")]
    class CharacterMarkerComponent : Component
    {
        /// <summary>
        /// The object showing the character's target range (it holds the range boundaries), or
        /// null for none.
        /// </summary>
        public GameObject TargetRangeSender { get; set; }
    }
}
