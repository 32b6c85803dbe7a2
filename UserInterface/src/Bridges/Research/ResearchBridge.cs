/*
 * Lets the UI level up a research building through the research component, checking its
 * requirements first. LevelUpBuilding asks the component for the building's level-up requirements,
 * finds the building's type by id, and compares the required headquarters level with the current
 * one. Only when both checks pass does the component carry out the level-up; otherwise the
 * callback gets a failed response with an error text.
 */
using System;
using System.Linq;
using Game;
using Ixtarex.Engine;

namespace UserInterface.Bridges.Research
{
	public class ResearchBridge : Bridge
	{
		//----------------------------Event delegates---------------------------


		//--------------------------- VARIABLES ---------------------------------

		private ResearchComponent _researchComponent = GameApplication.Instance.GameDefinition.GetComponent<ResearchComponent>(true);


		//-------------------------- PUBLIC FUNCTIONS -----------------------------

		/// <summary>
		/// Destroys this instance.
		/// </summary>
		public override void Destroy ()
		{

		}

		//------------- PUBLIC FUNCTIONS FOR RESEARCH CENTER  -----------------------


		public void LevelUpBuilding(string buildingId, Action<ResearchLevelUpResponse> callback)
		{
			ResearchLevelUpRequirementsResponse info = _researchComponent.GetLevelUpRequirements(buildingId);

			if (info.IsSuccess)
			{
				// Dummy stays the type when no building has that id.
				BuildingType type = BuildingType.Dummy;

				// Find the building by id
				for (int i = 0; i < _researchComponent.Buildings.Count; i++)
				{
					if (_researchComponent.Buildings.Values.ElementAt(i).Id == buildingId)
					{
						type = _researchComponent.Buildings.Values.ElementAt(i).Type;
						break;
					}
				}

				// For example, a requirement of 5 with the headquarters at level 4 fails with "HQ
				// Level Required: 5".
				if (info.LevelUpRequirements.HQLevelRequirement > _researchComponent.GetBuildingsType(type).HeadquaterCurrentLevel) // MAXIMUM HQ LVL
				{
					ResearchLevelUpResponse response = new ResearchLevelUpResponse();
					response.View = Ixtarex.Engine.UI.Flash.Display.Library.CreateInstance (response.Name, null);
					response.IsSuccess = false;
					response.Error = "HQ Level Required: " + info.LevelUpRequirements.HQLevelRequirement;

					if (callback != null)
					{
						callback(response);
					}
				}
				else // EVERYTHING IS INSIDE LIMIT
				{
					// The callback is handed on to the component here, not called by the bridge.
					_researchComponent.LevelUpBuilding(buildingId, callback);
				}
			}
			else
			{
				ResearchLevelUpResponse response = new ResearchLevelUpResponse();
				response.View = Ixtarex.Engine.UI.Flash.Display.Library.CreateInstance (response.Name, null);
				response.IsSuccess = false;
				response.Error = info.Error;

				if (callback != null)
				{
					callback(response);
				}
			}
		}
	}
}
