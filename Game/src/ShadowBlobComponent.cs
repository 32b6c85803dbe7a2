/*
 * Keeps a shadow blob component in step with the visibility of the character it belongs to.
 * OnCreate finds the character on the blob's object or its nearest ancestor. OnStart then either
 * disables the blob for a dummy character or subscribes to the character's property changes, and
 * OnStop unsubscribes. While subscribed, each change to Visible enables or disables the component.
 */
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    internal class ShadowBlobComponent
    : Component, IFastAccess
    {
        private CharacterComponent character;

        /// <summary>
        /// The blob is the shadow of the character on its object or the nearest above it.
        /// </summary>
        protected override void OnCreate()
        {
            // Stops at the first CharacterComponent found walking upward. OnStart reads the field
            // without a null check, so one must exist on this object or above it.
            for (GameObject owner = GameObject; owner != null && this.character == null; owner = owner.Parent)
                this.character = owner.GetComponent<CharacterComponent>();
        }

        [FastToken]
        public override void OnStart()
        {
            base.OnStart();
            // A dummy character is never subscribed, so its blob stays disabled for good.
            if (!this.character.IsDummy)
            {
                this.character.PropertyChanged += this.OnCharacterPropertyChanged;
                return;
            }
            base.Disable();
        }

        [FastToken]
        public override void OnStop()
        {
            CharacterComponent characterComponent = this.character;
            if (characterComponent != null)
            {
                // Removing a handler that was never added, as for a dummy, is a no-op for C#
                // events.
                characterComponent.PropertyChanged -= this.OnCharacterPropertyChanged;
            }
            base.OnStop();
        }

        [FastToken]
        private void OnCharacterPropertyChanged(Component sender, string propertyName)
        {
            // Ignores every other property name, so only visibility drives the blob.
            if (propertyName == "Visible")
            {
                if (this.character.Visible)
                {
                    base.Enable();
                    return;
                }
                base.Disable();
            }
        }
    }
}
