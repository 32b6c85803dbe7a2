/*
 * Describes where a champion is placed, for the UI: a location type, a location id, a hero id and
 * a scenario id, each passed through VariableObject's SetVariable. For scenario locations, the
 * constructor also looks up the scenario by its id. It adds the scenario's name and whether the
 * next scenario's requirements are unmet. Raid and ToE locations get no extra data.
 */
using Game;
using UserInterface.Managers;
using static Game.AllScenarios;

namespace UserInterface.Bridges.PlayerProfile
{
    /// <summary>
    /// Where a champion is placed: the values ChampionLocationData's callers name.
    /// </summary>
    public enum ChampionLocationType { Scenario, Raid, ToE }

    // UI-specific object to send to the UI
    public class ChampionLocationData : VariableObject
    {
        private ChampionLocationType _type;
        private string _locationID;
        private string _heroId;
        private string _locationText;
        private bool _isDungeonInActive;
        private string _scenarioId;

        /// <summary>
        /// The enum reaches SetVariable as its int value, in the same way that IsDungeonInActive's
        /// bool reaches it as 1 or 0.
        /// </summary>
        public ChampionLocationType Type { set => SetVariable(nameof(Type), (int)value, ref _type); }
        public string LocationID { set => SetVariable(nameof(LocationID), value, ref _locationID); }
        public string HeroId { set => SetVariable(nameof(HeroId), value, ref _heroId); }
        public string LocationText { set => SetVariable(nameof(LocationText), value, ref _locationText); }
        public bool IsDungeonInActive { set => SetVariable(nameof(IsDungeonInActive), value ? 1 : 0, ref _isDungeonInActive); }
        public string ScenarioId { set => SetVariable(nameof(ScenarioId), value, ref _scenarioId); }

        public ChampionLocationData(RootManager root, ChampionLocationType type, string locationID = null, string heroId = null, string scenarioId = null) : base(root)
        {
            Type = type;
            LocationID = locationID;
            HeroId = heroId;

            // SetExclusiveData switches on _type and looks up _locationID, the fields these
            // setters hand to SetVariable, so those setters must run first. ScenarioId is not read
            // there, so it is set afterwards.
            SetExclusiveData();

            ScenarioId = scenarioId;
        }

        private void SetExclusiveData()
        {
            switch (_type)
            {
                case ChampionLocationType.Scenario:
                    {
                        // GetScenarioCategory may give null, and Get may find no scenario. In
                        // either case LocationText and IsDungeonInActive are left unset.
                        AllScenarios scenariosComponent = root.Profile.GetScenarioCategory(_locationID);

                        Scenario scenario = scenariosComponent?.Get(_locationID);
                        if (scenario != null)
                        {
                            LocationText = scenariosComponent.Get(_locationID).Name;
                            scenariosComponent.GetLastCompletedScenario(out ScenarioRequirementState nextScenarioState);
                            // True only when the state that GetLastCompletedScenario writes to its
                            // out argument is UNMET.
                            IsDungeonInActive = (nextScenarioState == ScenarioRequirementState.UNMET);
                        }
                    }
                    break;

                // Raid and ToE locations carry only the values the constructor set.
                case ChampionLocationType.Raid:
                    break;

                case ChampionLocationType.ToE:
                    break;
            }
        }
    }
}
