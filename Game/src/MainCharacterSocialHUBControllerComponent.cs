using System;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;

namespace Game
{
    [Scriptable]
    internal class MainCharacterSocialHUBControllerComponent : Component
    {
        /// <summary>
        /// Readable by sequences through Scriptable, but only this class can set it.
        /// </summary>
        [TemplateIgnore(true), Scriptable] public bool MovementRequested { get; private set; }

        /// <summary>
        /// The rally point marker the character was sent to, null when none. The AI controller
        /// clears it when a new command replaces it.
        /// </summary>
        [TemplateIgnore(true)] public GameObject Rallypoint { get; set; }

        /// <summary>
        /// Raised when the character is done with its rally point (reached, or replaced by a new
        /// command), while Rallypoint is still set.
        /// </summary>
        public EventHandler RallypointReached;

        private CharacterComponent characterFollowed;
        private MainCharacterManagerComponent manager;
        private HudGamepadComponent hudGamepad;

        protected override void OnCreate() { }

        protected override void OnDestroy() { }

        /// <summary>
        /// characterFollowed has to follow this event, otherwise touches keep moving the previous
        /// character.
        /// </summary>
        private void OnMainCharacterChanged(object sender, MainCharacterChangedEventArgs e) { }

        private void CharacterFollowedMovingInputChanged() { }


        /*
         * Screen Touch
         */

        private void OnScreenTouch(object sender, HudGamepadComponent.ScreenTouchEventArgs e) { }

        /// <summary>
        ///     Set a position to go to. Sequence friendly version of GoTo(Vector3 position)
        /// </summary>
        /// <param name="position">The targeted position.</param>
        [Scriptable]
        public void GoTo(Vector3 position) { }

        /// <summary>
        ///     Cancel the Movement Request and stop the character jump or move
        /// </summary>
        [Scriptable]
        public void Cancel() { }

        private bool goToInProgress;
    }
}
