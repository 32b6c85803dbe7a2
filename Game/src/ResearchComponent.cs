using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Newtonsoft.Json;
using Ixtarex.Util;
using File = System.IO.File;

namespace Game
{
    /// <summary>
    /// Holds research buildings and rebuilds them when the user table refreshes.
    /// </summary>
    [IxtarexAspects]
    [Component("Meta/Research")]
    public class ResearchComponent : TableComponent, IFastAccess
    {
        /// <summary>
        /// Starts as an empty dictionary, not null, so lookups before the first refresh find
        /// nothing instead of failing.
        /// </summary>
        private Dictionary<string, Building> _Buildings = new Dictionary<string, Building>();
        public Dictionary<string, Building> Buildings
        {
            get { return _Buildings; }
            set { _Buildings = value; }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap = null;
        void IFastAccess.SetFastValue( int token, int level, object value ) { }

        /// <summary>
        /// Runs after the user table is refreshed.
        /// </summary>
        protected override void OnTableRefreshed()
        {
            Dictionary<string, Building> buildings = new Dictionary<string, Building>();
            foreach (Building building in Game.DatabaseArrays.LoadArrayFromDB<List<Building>, Building>(Database, "buildings"))
                buildings[building.Id] = building;
            Buildings = buildings;
        }

        /// <summary>
        /// The building's level in the player's profile (0: not built).
        /// </summary>
        public int GetBuildingLevel(string buildingId)
        {
            PlayerProfileComponent profile = GameObject.GetComponent<PlayerProfileComponent>();
            int level;
            return profile != null && profile.BuildingLevels.TryGetValue(buildingId, out level) ? level : 0;
        }

        /// <summary>
        /// The row of the building's next level; a failure for a building found nowhere or at its
        /// last level.
        /// </summary>
        public ResearchLevelUpRequirementsResponse GetLevelUpRequirements(string buildingId)
        {
            ResearchLevelUpRequirementsResponse response = new ResearchLevelUpRequirementsResponse();
            Building building;
            if (buildingId == null || !Buildings.TryGetValue(buildingId, out building))
                response.Error = "Unknown building: " + buildingId;
            else if (GetBuildingLevel(buildingId) >= building.Levels.Count)
                response.Error = "Max level reached";
            else
                response.LevelUpRequirements = building.Levels[GetBuildingLevel(buildingId)];
            response.IsSuccess = response.Error == null;
            return response;
        }

        /// <summary>
        /// The buildings of that type and the level of its headquarter (its first building).
        /// </summary>
        public BuildingsType GetBuildingsType(BuildingType type)
        {
            BuildingsType buildingsType = new BuildingsType();
            foreach (Building building in Buildings.Values)
            {
                if (building.Type == type)
                    buildingsType.Buildings.Add(building);
            }
            if (buildingsType.Buildings.Count > 0)
                buildingsType.HeadquaterCurrentLevel = GetBuildingLevel(buildingsType.Buildings[0].Id);
            return buildingsType;
        }

        /// <summary>
        /// Raises the building a level through the player's profile, which pays its cost.
        /// </summary>
        public void LevelUpBuilding(string buildingId, System.Action<ResearchLevelUpResponse> callback)
        {
            GameObject.GetComponent<PlayerProfileComponent>().LevelUpBuilding(buildingId, callback);
        }
    }
}
