using System;
using System.Collections.Generic;

namespace UserInterface.Menus.TeamSelection
{
    /// <summary>
    /// What the team leader pop-up (SetTeamLeader) is pushed with: the team's champions (their
    /// unique ids, in the team's order) to pick the leader from, and what is told the place of the
    /// one picked among them.
    /// </summary>
    public class PickALeaderPopupState
    {
        public List<int> SelectedIDs { get; }

        public Action<int> OnStatusMessage { get; }

        public PickALeaderPopupState(List<int> selectedIDs, Action<int> OnStatusMessage)
        {
            SelectedIDs = selectedIDs;
            this.OnStatusMessage = OnStatusMessage;
        }
    }
}
