/*
 * Missions list row: a scenario value object and the label that SkipProgression's data handler
 * extends.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;

namespace UserInterface.Menus.Debug
{
    public class DebugScenarioItem : Sprite, IFastAccess
    {
        public ScenarioVO ScenarioVo;
        public TextBase tf_scenario;
    }
}
