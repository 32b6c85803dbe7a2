using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// What a character's controller shows by element (template-set): the effect template for a
    /// foe of each element.
    /// </summary>
    public class CharacterControllerData
    {
        /// <summary>
        /// The effect template for each element.
        /// </summary>
        public Dictionary<Element, string> ElementTemplates { get; set; } = new Dictionary<Element, string>();

        /// <summary>
        /// The template set for that element; string.Empty when none is.
        /// </summary>
        public string GetElementTemplate(Element element)
        {
            string template;
            return ElementTemplates != null && ElementTemplates.TryGetValue(element, out template) && template != null ? template : string.Empty;
        }
    }
}
