/*
 * One row of the boss schedule: a sprite whose constructor builds its symbols and then writes one
 * day label in one color; BossSchedule stacks these rows in its holder.
 */
using Ixtarex.Aspects;
using Flash = Ixtarex.Engine.UI.Flash.Display;
using Engine = Ixtarex.Engine;
using Collections = System.Collections.Generic;
using Components = UserInterface.Components;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.SOLO.BossDungeon.Controls
{
    [FastAccess]
    internal partial class BossScheduleItem : Flash.Sprite
    {
        #region DisplayObject

        private Components.TextBase _dayText;
        private Flash.Sprite _portraitBackground;
        private Components.BitmapBase _potion;

        #endregion

        #region Constructors

        /// <summary>
        /// Only day and color are shown. BossSchedule passes the start time or "NA" as day.
        /// </summary>
        public BossScheduleItem(string element, string day, uint color)
        {
            InitSymbols();

            _dayText.Text = day;
            // BossSchedule passes 0xDDDDDD when no event falls this week and 0 when one does.
            _dayText.TextColor = color;

        }

        #endregion
    }
}
