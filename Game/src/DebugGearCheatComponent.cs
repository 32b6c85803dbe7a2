/*
 * Gives the local player gear built from a named gear template, for debugging. On create it gets
 * the database loader and stores the list of gear template names. Adding a template starts an
 * async chain. It fetches the local player profile once and caches it, then creates the gear
 * through this object's AI inventory. It takes the profile's last gear, renames it to the template
 * name and adds it to the profile.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Util;

namespace Game
{
	public class DebugGearCheatComponent : Component, IFastAccess
	{
		private List<string> availableTemplates = new List<string>();

		[Ixtarex.Templates.TemplateIgnoreAttribute(true)]
		public List<string> AvailableTemplates
		{
			get { return availableTemplates; }
			private set { availableTemplates = value; }
		}
		DatabaseLoader databaseLoader;
		PlayerProfileComponent playerProfileComponent;
		GearDataComponent gearData;

		protected override void OnCreate()
		{
			databaseLoader = Game.gso.GetComponent<DatabaseLoader>();
			AvailableTemplates = databaseLoader.GetTemplateNames<GearType>();
		}

		protected override void OnDestroy()
		{

		}

		public void AddGearTemplate(string templateName)
		{
			// Returns before the gear is added, because the task is kept only in a local and is
			// not awaited.
			var task = AddGear(templateName, CancellationToken.None);
		}

		private async Task AddGear(string templateName, CancellationToken ct)
		{
			if (playerProfileComponent == null)
			{
				playerProfileComponent = await Game.GetLocalPlayerProfile(ct, GameObject);
			}

			var aiInventory = GameObject.GetComponent<AIInventoryComponent>();
			if (aiInventory == null)
			{
				Ixtarex.Log.Error("GiveGearTest : AIInventoryComponent not found. Aborting the AddGearTemplate.");
				return;
			}

			await aiInventory.CreateGearFromTemplateAsync(templateName, Game.GetCreateHelper());
			// Relies on the gear just created from the template being the profile's last gear.
			gearData = playerProfileComponent.GetLastGear();
			gearData.gearName = templateName;
			await playerProfileComponent.AddGear(gearData, false);
		}
	}
}
