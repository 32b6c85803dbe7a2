namespace Ixtarex.Engine.UI.Flash
{
    /// <summary>
    /// Base for characters read from an SWF file. Subclasses build display objects through
    /// CreateInstance.
    /// </summary>
    public abstract class CharacterDefinition
    {
        private Ixtarex.Engine.UI.Flash.SWFFile swfFile;
        /// <summary>
        /// A public field, so it can change after construction.
        /// </summary>
        public int CharacterID;
        public abstract Ixtarex.Engine.UI.Flash.Display.DisplayObject CreateInstance();
        public CharacterDefinition(Ixtarex.Engine.UI.Flash.SWFFile swfFile, int charID)
        {
        }
        public Ixtarex.Engine.UI.Flash.SWFFile SwfFile
        { get; private set; }
    }
}
