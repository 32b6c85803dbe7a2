/*
 * A sprite holding a background sprite, title and description text fields, and a QuestVO.
 * RefreshData receives the quest value object, RefreshDisplay receives the RootManager, and the
 * QuestVO property exposes the held object for reading only. It also has a private list view item
 * data handler and implements IFastAccess explicitly with a static token map.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Managers;

namespace UserInterface.Menus.ActivityJournal
{
    class RoadmapGoalCompleteItem: Sprite, IFastAccess
    {
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_background;
        private UserInterface.Components.TextBase tf_desc;
        private UserInterface.Components.TextBase tf_title;

        private QuestVO _questVO;

        /// <summary>
        /// Getter only, so _questVO can be replaced only from inside the class; it stays null until
        /// the class assigns it.
        /// </summary>
        public QuestVO QuestVO
        {
            get { return _questVO; }
        }

        public RoadmapGoalCompleteItem()
        {

        }

        public void RefreshData(QuestVO questVO)
        {

        }

        public void RefreshDisplay(RootManager root)
        {

        }

        private void GoalsItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {

        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
