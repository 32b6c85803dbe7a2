using Ixtarex.Engine.UI.Controls.List;
using UserInterface.Bridges.Challenge.VO;

namespace UserInterface.Menus.Challenge.Controls
{
    /// <summary>
    /// One challenge of the chapter list: the challenge its list hands it, its chapter and
    /// mission, and whether it is active and keeps its pulse.
    /// </summary>
    public class ChallengeListItem : FdkItemRenderer
    {
        public ChallengeItemVO ChallengeVO { get { return Data as ChallengeItemVO; } }

        public ChallengeParam Param { get; set; }

        public bool IsActive { get; set; }

        public bool IsPulseRemove { get; set; }
    }
}
