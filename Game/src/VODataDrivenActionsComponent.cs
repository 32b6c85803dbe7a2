using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Plays its object's voice-over events (CharacterVOComponent): each event's line, by the label
    /// its Labels give it, else by the event's own name, at its object's character.
    /// </summary>
    [Component("Character/VO Actions", false)]
    class VODataDrivenActionsComponent : Component
    {
        /// <summary>
        /// The sound label of each voice-over event (template-set).
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> Labels { get; set; } = new System.Collections.Generic.Dictionary<string, string>();

        public void PlayVODataDrivenActionEvent(string vo)
        {
            string label;
            if (!Labels.TryGetValue(vo, out label))
                label = vo;
            AudioManager.Instance.PlaySound(label, GameObject.GetComponent<CharacterComponent>(), GameObject);
        }
    }
}
