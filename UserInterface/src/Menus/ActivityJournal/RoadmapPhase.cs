using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.ActivityJournal
{
    /// <summary>
    /// The roadmap's phase panel (Roadmap.mc_roadmapPhase).
    /// </summary>
    public class RoadmapPhase : Sprite
    {
    }
}
