using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine.UI.Flash
{
    public class EditTextDefinition : Ixtarex.Engine.UI.Flash.CharacterDefinition
    {
        /// <summary>
        /// The setter is private, so outside code cannot replace Data.
        /// </summary>
        private Ixtarex.Engine.UI.Flash.Text.EditTextDefinitionData data;

        private Ixtarex.Engine.UI.Flash.Text.EditTextDefinitionData Data
        {
            set
            {
                data = value;
            }
        }

        /// <summary>
        /// A text field of the movie, as the player reads its definition.
        /// </summary>
        public EditTextDefinition(SWFFile swfFile, int charID, Ixtarex.Engine.UI.Flash.Text.EditTextDefinitionData data)
            : base(swfFile, charID)
        {
            Data = data;
        }

        public Ixtarex.Engine.Color32 BorderColor
        {
            get { return data.BorderColor; }
        }

        public bool Password
        {
            get { return data.Password; }
        }

        public bool Multiline
        {
            get { return data.Multiline; }
        }

        /// <summary>
        /// The field's rectangle in twips.
        /// </summary>
        public Ixtarex.Engine.UI.Flash.Text.EditTextDefinitionData.Rect bounds
        {
            get { return data.Bounds; }
        }

        public override Ixtarex.Engine.UI.Flash.Display.DisplayObject CreateInstance()
        {
            return new Textfield(this);
        }
    }
}
