namespace UserInterface.Menus.ActivityJournal
{
    /// <summary>
    /// The state a RoadmapGoalPopUp opens in (RoadmapGoalPopUpParam.DefaultState).
    /// </summary>
    public enum RoadmapGoalPopUpState
    {
    }
}
