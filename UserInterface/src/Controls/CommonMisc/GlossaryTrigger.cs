using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Controls.CommonMisc
{
    /// <summary>
    /// The spot of an item (a gear's detail) that explains a term of it: it holds the glossary entry.
    /// </summary>
    public class GlossaryTrigger : Sprite
    {
        /// <summary>
        /// The glossary entry (its string id) the trigger explains.
        /// </summary>
        public string Glossary { get; set; }
    }
}
