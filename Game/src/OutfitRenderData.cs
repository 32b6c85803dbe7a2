/*
 * Holds placement values for showing an outfit: a name, an integer position, a Y rotation and a
 * scale, plus a second set of the same four values for a popup. It also holds the list of
 * unlocking event tags.
 */
namespace Game
{
    public class OutfitRenderData
    {
        private string outfitName;
        private int positionX;
        private int positionY;
        private int rotationY;
        private int scale;
        private int popupPositionX;
        private int popupPositionY;
        private int popupRotationY;
        private int popupScale;
        /// <summary>
        /// The tags of the events that unlock the outfit (e.g. "Event1").
        /// </summary>
        public System.Collections.Generic.List<string> Unlocks { get; set; } = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Every property below is set-only. Values land in the private fields, and nothing in this
        /// class reads them back.
        /// </summary>
        public string OutfitName
        {
            set { outfitName = value; }
        }
        public int PositionX
        {
            set { positionX = value; }
        }
        public int PositionY
        {
            set { positionY = value; }
        }
        public int RotationY
        {
            set { rotationY = value; }
        }
        public int Scale
        {
            set { scale = value; }
        }
        public int PopupPositionX
        {
            set { popupPositionX = value; }
        }
        public int PopupPositionY
        {
            set { popupPositionY = value; }
        }
        public int PopupRotationY
        {
            set { popupRotationY = value; }
        }
        public int PopupScale
        {
            set { popupScale = value; }
        }

    }
}
