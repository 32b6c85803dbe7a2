/*
 * A buff row for the stat report that holds a BuffData next to an icon bitmap and a time text
 * field, fed by one setter for the buff and one for its Time.
 */
namespace UserInterface.Menus.ActionResult.Controls
{
    using Game;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Flash.Display;
    using UserInterface.Components;

    internal class StatReportBufflistItem : Sprite
    {
        private BuffData _buffData;
        private BitmapBase buffIcon;
        private TextBase tf_buffTime;

        public BuffData BuffData
        {
            set
            {
            }
        }

        public Time BuffTime
        {
            set
            {
            }
        }
    }
}
