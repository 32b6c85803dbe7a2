/*
 * Definitions of movie characters, each tied to its SWF file and character id, from which display
 * objects are made on demand through CreateInstance.
 */
namespace Ixtarex.Engine.UI.Flash
{
    public abstract class CharacterDefinition
    {
        private Ixtarex.Engine.SWFFile swfFile;
        public int CharacterID;
        /// <summary>
        /// Each subclass builds the display object for its kind of character.
        /// </summary>
        public abstract Ixtarex.Engine.UI.Flash.Display.DisplayObject CreateInstance();
        public CharacterDefinition(Ixtarex.Engine.SWFFile swfFile, int charID)
        {
            SwfFile = swfFile;
            CharacterID = charID;
        }
        public Ixtarex.Engine.SWFFile SwfFile
        { get; private set; }
    }

    /// <summary>
    /// A vector shape of the movie.
    /// </summary>
    public class ShapeCharacterDefinition : CharacterDefinition
    {
        public ShapeCharacterDefinition(Ixtarex.Engine.SWFFile swfFile, int charID)
            : base(swfFile, charID)
        {
        }

        public override Ixtarex.Engine.UI.Flash.Display.DisplayObject CreateInstance()
        {
            // Each call gives a new Shape holding this definition.
            return new Ixtarex.Engine.UI.Flash.Display.Shape(this);
        }
    }
}
