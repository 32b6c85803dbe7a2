/*
 * Social hub character that reports clicks up the object hierarchy. The FedId and AllowInteraction
 * setters store values that Interact reads. Interact raises the bubbling OnClickCharacter routed
 * event with the stored FedId, but only while interaction is allowed.
 */
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
    public class SocialHUBCharacterComponent : Component, ISocialHUBInteraction
    {
        private string _FedId;
        [TemplateIgnore(true)]
        public string FedId { set { _FedId = value; } }

        private string _PlayerName;
        [TemplateIgnore(true)]
        public string PlayerName {
            set {
            }
        }

        public class ClickCharacterEventArgs : RoutedEventArgs
        {
            public readonly string FedId;

            public ClickCharacterEventArgs(string fedId)
            {
                this.FedId = fedId;
            }
        }
        /// <summary>
        /// Static and shared by all characters; the Bubble strategy sends the event from the
        /// raising object toward its ancestors.
        /// </summary>
        public static readonly RoutedEvent<ClickCharacterEventArgs> OnClickCharacter = new RoutedEvent<ClickCharacterEventArgs>(RoutingStrategy.Bubble);
        

        /// <summary>
        /// Defaults to false, so Interact raises nothing until AllowInteraction is set to true.
        /// </summary>
        private bool _AllowInteraction = false;

        [TemplateIgnore(true)]
        public bool AllowInteraction { set { _AllowInteraction = value; } }

        private DebugTextComponent debugText;
        private HudComponent hud;

        public override void OnStart()
        {
        }

        /// <summary>
        /// A click on the character, once its interaction is allowed: the level hears it with the
        /// character's FedId.
        /// </summary>
        public void Interact()
        {
            if (!_AllowInteraction)
                return;
            // If FedId was never set, the event args carry null.
            GameObject.RaiseEvent(OnClickCharacter, new ClickCharacterEventArgs(_FedId));
        }
    }
}
