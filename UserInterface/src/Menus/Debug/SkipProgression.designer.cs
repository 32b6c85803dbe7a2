using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.Debug
{
    /// <summary>
    /// Designer code for SkipProgression: the content clip of its timeline and the lists it holds.
    /// </summary>
    public partial class SkipProgression
    {
        public class SkipProgressionContent : Sprite
        {
            public ScrollableListView mc_levelTypeList;
            public ScrollableListView mc_difficultyList;
            public ListView mc_levelsList;
            public ListView mc_missionsList;

            /// <summary>
            /// The level types and difficulties are rows of a scrolling list; the levels and
            /// missions, one scenario item each.
            /// </summary>
            public SkipProgressionContent()
            {
                mc_levelTypeList = AddList(new ScrollableListView(new TopAlignedList(), typeof(ListItem), new Rectangle(0, 0, 200, 400)), "mc_levelTypeList");
                mc_difficultyList = AddList(new ScrollableListView(new TopAlignedList(), typeof(ListItem), new Rectangle(0, 0, 200, 400)), "mc_difficultyList");
                mc_levelsList = AddList(new ListView(typeof(DebugScenarioItem)), "mc_levelsList");
                mc_missionsList = AddList(new ListView(typeof(DebugScenarioItem)), "mc_missionsList");
            }

            private T AddList<T>(T list, string name) where T : DisplayObject
            {
                list.Name = name;
                AddChild(list);
                return list;
            }
        }
    }
}
