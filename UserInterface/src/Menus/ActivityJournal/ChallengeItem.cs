using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Managers;

namespace UserInterface.Menus.ActivityJournal
{
    /// <summary>
    /// A challenge row with a start button and a claimable reward; RoadmapGoalItem is one.
    /// </summary>
    abstract class ChallengeItem : Sprite
    {
        public abstract void RefreshDisplay(RootManager root = null);

        protected abstract void StartBtnTouchEndHandler(object sender, TouchEventArgs touchEvent);

        protected abstract void ClaimRewardRequest();

        protected abstract void OnClaimHandler(Game.UserInterfaceRequestResponse response);
    }
}
