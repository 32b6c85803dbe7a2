using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine.UI.Flash
{
    public class EditTextDefinition : Ixtarex.Engine.UI.Flash.CharacterDefinition
    {
        /// <summary>
        /// The setter is private, so outside code cannot replace Data.
        /// </summary>
        private Ixtarex.Engine.UI.Flash.Text.EditTextDefinitionData Data
        {
            set
            {
            }
        }
    }
}
